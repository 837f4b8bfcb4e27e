using System;
using System.Collections.Generic;
using Games.LogicObj;
using UnityEngine;

public partial class PlayerData
{
    /// <summary>The first-recharge tier the window shows (FB_OperationActivityGift 700-702).</summary>
    public int NewFirstTabID = 700;
    public XianShiMiaoShaData XianShiMiaoShaData = new XianShiMiaoShaData();
}

namespace Games.LogicObj
{
    public partial class Obj_MainPlayer
    {
        /// <summary>The role's guid (the server's id of the player).</summary>
        public long GUID { get { return ServerID; } }
    }
}

namespace Games.Scene
{
    public partial class ActiveScene
    {
        public Transform FakeObjTrans { get { return FakeObjRoot != null ? FakeObjRoot.transform : null; } }
    }
}

public static partial class Utils
{
    /// <summary>Unit strings of the countdowns.</summary>
    public static string Day { get { return StrDictionary.GetClientDictionaryString(139001); } }
    public static string Hour { get { return StrDictionary.GetClientDictionaryString(139002); } }
    public static string Minute { get { return StrDictionary.GetClientDictionaryString(139003); } }
    public static string Second { get { return StrDictionary.GetClientDictionaryString(139004); } }

    /// <summary>The item cell's show flags for a show type (bit 0: always show the count).</summary>
    public static int GetBitNumOfItemShowTypeList(int showTypeId) { return showTypeId == (int)eModelShowType.PopupItemTip ? 0 : 1; }

    /// <summary>
    /// Hands an order to the channel's payment SDK. The client grants nothing: a purchase reaches the
    /// player only through the server (its mission data and bag), so an answer here only logs and tips.
    /// </summary>
    public static void Pay(string productName, int rmbId, int count, int priceYuan, string desc, long yuanBao, string roleGuid, int level,
        string roleName, string serverId, string serverName, string vipLevel, string platformProductId, int shopId, string costYuanbao)
    {
        PayOrder order = new PayOrder
        {
            ProductName = productName, RmbId = rmbId, Count = count, PriceYuan = priceYuan, Desc = desc, YuanBao = yuanBao, RoleGuid = roleGuid, Level = level,
            RoleName = roleName, ServerId = serverId, ServerName = serverName, VipLevel = vipLevel, PlatformProductId = platformProductId, ShopId = shopId, CostYuanbao = costYuanbao,
        };
        LogModule.DebugLog("Pay: order " + rmbId + " (" + productName + ", " + priceYuan + " yuan)");
        PaySdk.Pay(order, OnPayResult);
    }

    private static void OnPayResult(PayOrder order, bool paid)
    {
        LogModule.DebugLog("Pay: order " + order.RmbId + (paid ? " paid; the server grants it" : " not paid"));
        if (!paid) MessageTipManager.ShowTips(StrDictionary.GetClientDictionaryString(139020));
    }
}

public partial class MissionContainer
{
    /// <summary>A mission sync replaces the container (MissionManager.SyncMissionDict); the data slots and flags the server sent are the player's, not the missions', so they carry over.</summary>
    private void KeepSlotsOf(MissionContainer old)
    {
        if (old == null || old == this) return;
        foreach (KeyValuePair<int, int> kv in old.m_MissionData) m_MissionData[kv.Key] = kv.Value;
        m_MissionFlags.UnionWith(old.m_MissionFlags);
    }
}

public partial class ActivityTimeManager
{
    /// <summary>Adds (or replaces by group and id) server-timed activities: the running direct purchases (GC_RedPayConfig).</summary>
    public void AddActivityTimes(List<SMDActivityTime> times)
    {
        foreach (SMDActivityTime t in times)
        {
            m_Times.RemoveAll(x => x.Group == t.Group && x.ABId == t.ABId);
            m_Times.Add(t);
        }
    }
}
