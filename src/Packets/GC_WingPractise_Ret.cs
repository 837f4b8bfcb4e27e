using ProtoBuf;

/// <summary>
/// The answer to a wing practise (type 1, 2; 4 is tempering and shows no level tip) or a break
/// (type 3): result 0 is success, others pick the break failure tip.
/// </summary>
[ProtoContract]
public class GC_WingPractise_Ret
{
    public const int TypeBreak = 3;
    [ProtoMember(1)] public int result;
    [ProtoMember(2)] public int type;
    [ProtoMember(3)] public int wingBigLevel;
    [ProtoMember(4)] public int wingSmallLevel;
    [ProtoMember(5)] public int exp;
    [ProtoMember(6)] public int addExp;
}

public static class GC_WingPractise_RetHandler
{
    public static void Execute(GC_WingPractise_Ret packet)
    {
        WingData wing = GameManager.gameManager.PlayerDataPool.WingData;
        if (packet.type == GC_WingPractise_Ret.TypeBreak) wing.Break(packet);
        else if (packet.result == 0) wing.Pratise(packet.type, (eWingBigLevel)packet.wingBigLevel, (eWingSmallLevel)packet.wingSmallLevel, packet.exp, packet.addExp);
    }
}
