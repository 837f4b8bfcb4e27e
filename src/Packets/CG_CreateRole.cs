using ProtoBuf;

/// <summary>
/// Creates a role of a FB_CreatePlayer class and sex (NetworkSystem.CreateRole).
/// </summary>
[ProtoContract]
public class CG_CreateRole
{
    [ProtoMember(1)] public string Name { get; set; }
    [ProtoMember(2)] public int CreatePlayerId { get; set; }
    [ProtoMember(3)] public SMDKneadFaceFinalData KneadFace { get; set; }
}
