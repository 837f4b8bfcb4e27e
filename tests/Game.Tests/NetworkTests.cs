/*
 * Checks one framed connection end to end: a client NetworkSystem connects to an in-process
 * GameServerHost, a client packet shows up in the server log with its fields as JSON, and a server
 * packet reaches a handler in this assembly only while message processing is enabled.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ProtoBuf;
using Shark;
using Xunit;

[ProtoContract]
public class GC_NetworkTest
{
    [ProtoMember(1)] public string Text { get; set; }
}

public static class GC_NetworkTestHandler
{
    public static GC_NetworkTest Received;
    public static void Execute(GC_NetworkTest packet) { Received = packet; }
}

public class NetworkTests
{
    [Fact]
    public void FramesRoundTripThroughTheServerStandIn()
    {
        StringWriter log = new StringWriter();
        GameServerHost server = GameServerHost.Start(0, null, log);
        // Registers this assembly so the GC_NetworkTest packet below can be matched to its
        // handler.
        NetworkSystem.Register(typeof(NetworkTests).Assembly);
        NetworkSystem net = TestServer.Connect(server);

        net.SendMessage(new CG_SynchronizeInformation { ClientVersion = "1.0.2.7", ModelInformation = "Pixel", DeviceInformation = "Phone" });
        TestServer.Until(() => { lock (log) return log.ToString().Contains("recv CG_SynchronizeInformation"); });
        Assert.Contains("[1] recv CG_SynchronizeInformation {\"ClientVersion\":\"1.0.2.7\",\"ModelInformation\":\"Pixel\",\"DeviceInformation\":\"Phone\"}", log.ToString());

        server.SendToAll(new GC_NetworkTest { Text = "hello" });
        net.CanProcessMsg = false;
        // The pause lets the frame arrive, so the null check shows it was held back rather than
        // not yet received.
        Thread.Sleep(100);
        net.Tick();
        Assert.Null(GC_NetworkTestHandler.Received);
        net.CanProcessMsg = true;
        TestServer.Until(() => { net.Tick(); return GC_NetworkTestHandler.Received != null; });
        Assert.Equal("hello", GC_NetworkTestHandler.Received.Text);

        net.Reset(true);
        Assert.False(net.IsConnected);
        server.Stop();
    }
}
