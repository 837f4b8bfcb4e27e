using ProtoBuf;

/// <summary>
/// The enter answer: the role, the scene it is in and where.
/// </summary>
[ProtoContract]
public class GC_EnterGame
{
    [ProtoMember(1)] public SMDRoleInfo Role { get; set; }
    [ProtoMember(2)] public int SceneId { get; set; }
    [ProtoMember(3)] public float PosX { get; set; }
    [ProtoMember(4)] public float PosZ { get; set; }
}
