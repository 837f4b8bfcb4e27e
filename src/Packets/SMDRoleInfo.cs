using ProtoBuf;

/// <summary>
/// A role of an account, as the server keeps it.
/// </summary>
[ProtoContract]
public class SMDRoleInfo
{
    [ProtoMember(1)] public long Guid { get; set; }
    [ProtoMember(2)] public string Name { get; set; }
    [ProtoMember(3)] public int CreatePlayerId { get; set; }
    [ProtoMember(4)] public int Level { get; set; }
    [ProtoMember(5)] public SMDKneadFaceFinalData KneadFace { get; set; }
}
