// Stand-in for the channel's payment SDK: it takes the order and always answers "not paid" (the
// player cancelled), unless a test's own call sets the next answer.
using System;
using System.Collections.Generic;

public class PayOrder
{
    public string ProductName, Desc, RoleGuid, RoleName, ServerId, ServerName, VipLevel, PlatformProductId, CostYuanbao;
    public int RmbId, Count, PriceYuan, Level, ShopId;
    public long YuanBao;
}

public static class PaySdk
{
    /// <summary>The orders handed to the SDK, oldest first.</summary>
    public static readonly List<PayOrder> Orders = new List<PayOrder>();
    private static bool s_NextPaid;

    /// <summary>For tests only: the next order is answered "paid".</summary>
    public static void AnswerNextOrderPaidForTest() { s_NextPaid = true; }

    /// <summary>Takes the order and answers at once: paid is false (cancelled) unless a test asked otherwise.</summary>
    public static void Pay(PayOrder order, Action<PayOrder, bool> onResult)
    {
        Orders.Add(order);
        bool paid = s_NextPaid;
        s_NextPaid = false;
        if (onResult != null) onResult(order, paid);
    }
}
