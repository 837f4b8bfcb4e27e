using ProtoBuf;

/// <summary>
/// The server's clock in milliseconds of local DateTime ticks (as ServerTimeHelper counts): sent
/// right after enter game, and again when the server's clock moves.
/// </summary>
[ProtoContract]
public class GC_ServerTime
{
    [ProtoMember(1)] public long ServerTime { get; set; }
}

public static class GC_ServerTimeHandler
{
    public static void Execute(GC_ServerTime packet)
    {
        ServerTimeHelper.SetServerTime(packet.ServerTime);
    }
}
