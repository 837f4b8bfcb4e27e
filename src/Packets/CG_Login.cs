using ProtoBuf;

/// <summary>
/// Logs the account in on the chosen game server (LoginUI.OnClickEnetrGame).
/// </summary>
[ProtoContract]
public class CG_Login
{
    [ProtoMember(1)] public string Account { get; set; }
    [ProtoMember(2)] public string Token { get; set; }
    [ProtoMember(3)] public string ChannelId { get; set; }
}
