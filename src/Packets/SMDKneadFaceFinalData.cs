using ProtoBuf;

/// <summary>
/// A role's face: the part ids chosen on the create-role or knead-face screen.
/// </summary>
[ProtoContract]
public class SMDKneadFaceFinalData
{
    [ProtoMember(1)] public int PrefabValue { get; set; }
    [ProtoMember(2)] public int EyeBrowId { get; set; }
    [ProtoMember(3)] public int EyeId { get; set; }
    [ProtoMember(4)] public int TattoId { get; set; }
    [ProtoMember(5)] public int PupilColor { get; set; }
    [ProtoMember(6)] public int LipId { get; set; }
    [ProtoMember(7)] public int HairId { get; set; }
}
