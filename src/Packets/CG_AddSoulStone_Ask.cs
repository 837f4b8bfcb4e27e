using ProtoBuf;

/// <summary>Uses soul stones of a ShenWen (jie) row: one batch, or all in the bag (PetData.SendBatchUseItemMsg).</summary>
[ProtoContract]
public class CG_AddJieSoulStone_Ask
{
    [ProtoMember(1)] public int Id;
    [ProtoMember(2)] public bool IsAll;
}

/// <summary>Uses pet soul stones of a row: one batch, or all in the bag.</summary>
[ProtoContract]
public class CG_AddPetSoulStone_Ask
{
    [ProtoMember(1)] public int Id;
    [ProtoMember(2)] public bool IsAll;
}
