using ProtoBuf;

/// <summary>
/// Asks to buy goods on the QQ platform (GameManager.QQGamePay).
/// </summary>
[ProtoContract]
public class CG_RequestBuyGoods_Ask
{
    [ProtoMember(1)] public int GoodsId { get; set; }
}
