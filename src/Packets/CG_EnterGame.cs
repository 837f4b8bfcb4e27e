using ProtoBuf;

/// <summary>
/// Enters the game with one of the account's roles.
/// </summary>
[ProtoContract]
public class CG_EnterGame
{
    [ProtoMember(1)] public long Guid { get; set; }
}
