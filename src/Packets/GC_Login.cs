using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// The login answer: Result 0 and the account's roles, and the server's build number.
/// </summary>
[ProtoContract]
public class GC_Login
{
    [ProtoMember(1)] public int Result { get; set; }
    [ProtoMember(2)] public List<SMDRoleInfo> Roles { get; set; } = new List<SMDRoleInfo>();
    [ProtoMember(3)] public string ServerBuild { get; set; }
}
