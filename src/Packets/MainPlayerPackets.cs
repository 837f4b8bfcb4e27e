using ProtoBuf;

// The main player's death and relive, as the server tells them: the main screen and the input
// follow the events the handlers fire.

[ProtoContract] public class GC_MainPlayerDie { }
[ProtoContract] public class GC_MainPlayerRelive { }

public static class GC_MainPlayerDieHandler
{
    public static void Execute(GC_MainPlayerDie p) { CEventManager.Instance.FireEvent(EEventType.Event_MainPlayerDie); }
}

public static class GC_MainPlayerReliveHandler
{
    public static void Execute(GC_MainPlayerRelive p) { CEventManager.Instance.FireEvent(EEventType.Event_MainPlayerRelive); }
}
