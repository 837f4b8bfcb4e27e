using ProtoBuf;

/// <summary>A wing look change: type 0 wears wingId, another type activates it; result 0 is success.</summary>
[ProtoContract]
public class GC_WingChange_Ret
{
    [ProtoMember(1)] public int result;
    [ProtoMember(2)] public int type;
    [ProtoMember(3)] public int wingId;
}

public static class GC_WingChange_RetHandler
{
    public static void Execute(GC_WingChange_Ret packet)
    {
        WingData wing = GameManager.gameManager.PlayerDataPool.WingData;
        if (packet.result == 0 && packet.type != 0) wing.UpdateWingUnit(new SMDWingUnit { Id = packet.wingId });
        wing.WingChange(packet);
    }
}
