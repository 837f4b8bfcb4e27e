using ProtoBuf;

/// <summary>
/// The device report the client sends once after login (GameManager.SendBossHouTaiMessage).
/// </summary>
[ProtoContract]
public class CG_SynchronizeInformation
{
    [ProtoMember(1)] public string ClientVersion { get; set; }
    [ProtoMember(2)] public string ModelInformation { get; set; }
    [ProtoMember(3)] public string DeviceInformation { get; set; }
}
