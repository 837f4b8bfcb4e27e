using ProtoBuf;

/// <summary>
/// The create-role answer: Result 0 and the new role, or RESULT_NAME_TAKEN.
/// </summary>
[ProtoContract]
public class GC_CreateRole
{
    public const int RESULT_NAME_TAKEN = 1;

    [ProtoMember(1)] public int Result { get; set; }
    [ProtoMember(2)] public SMDRoleInfo Role { get; set; }
}
