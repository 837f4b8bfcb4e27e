using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using ProtoBuf;

namespace Shark
{
    /// <summary>
    /// The game's TCP client. A frame is [int32 length][int32 packet id][protobuf-net body], length counting
    /// the id and the body, little-endian as BinaryWriter writes. A socket thread queues the packets it reads;
    /// Tick hands them on the main thread to GC_FooHandler.Execute(GC_Foo).
    /// </summary>
    public class NetworkSystem
    {
        public static readonly NetworkSystem Instance = new NetworkSystem();

        // Packet id = FNV-1a hash of the class's full name, so both sides agree without a kept table.
        static readonly Dictionary<int, Type> s_TypeById = new Dictionary<int, Type>();
        static readonly Dictionary<Type, int> s_IdByType = new Dictionary<Type, int>();

        static NetworkSystem()
        {
            Register(typeof(NetworkSystem).Assembly);
        }

        /// <summary>
        /// Gives every [ProtoContract] class of the assembly its packet id (the Game assembly's are always in).
        /// </summary>
        public static void Register(Assembly assembly)
        {
            foreach (Type t in assembly.GetTypes())
            {
                if (!t.IsDefined(typeof(ProtoContractAttribute), false) || s_IdByType.ContainsKey(t)) continue;
                uint hash = 2166136261;
                foreach (char c in t.FullName) hash = (hash ^ c) * 16777619;
                if (s_TypeById.TryGetValue((int)hash, out Type other))
                    throw new InvalidOperationException("packet " + t.FullName + " has the id of " + other.FullName);
                s_TypeById[(int)hash] = t;
                s_IdByType[t] = (int)hash;
            }
        }

        /// <summary>
        /// The packet as one frame.
        /// </summary>
        public static byte[] Encode(object packet)
        {
            if (!s_IdByType.TryGetValue(packet.GetType(), out int id))
                throw new ArgumentException(packet.GetType().Name + " is not a [ProtoContract] packet");
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            writer.Write(0);
            writer.Write(id);
            Serializer.NonGeneric.Serialize(ms, packet);
            ms.Position = 0;
            writer.Write((int)ms.Length - 4);
            return ms.ToArray();
        }

        /// <summary>
        /// Reads one frame and returns its packet, or null where the stream ends between frames.
        /// </summary>
        public static object Decode(BinaryReader reader)
        {
            int length;
            try { length = reader.ReadInt32(); }
            catch (EndOfStreamException) { return null; }
            if (length < 4) throw new InvalidDataException("bad frame length " + length);
            int id = reader.ReadInt32();
            byte[] body = reader.ReadBytes(length - 4);
            if (body.Length != length - 4) throw new EndOfStreamException("frame cut short");
            if (!s_TypeById.TryGetValue(id, out Type type)) throw new InvalidDataException("unknown packet id " + id);
            return Serializer.NonGeneric.Deserialize(type, new MemoryStream(body));
        }

        readonly ConcurrentQueue<object> m_Queue = new ConcurrentQueue<object>();
        // Connect results and lost connections, reported on the main thread.
        readonly ConcurrentQueue<Action> m_Events = new ConcurrentQueue<Action>();
        readonly Dictionary<Type, MethodInfo> m_Handlers = new Dictionary<Type, MethodInfo>();
        readonly HashSet<Type> m_Unhandled = new HashSet<Type>();
        volatile TcpClient m_Client;

        public bool CanProcessMsg { get; set; } = true;
        public bool IsTrytoResetClient { get; set; }
        public bool IsConnected { get { TcpClient client = m_Client; return client != null && client.Connected; } }

        /// <summary>
        /// Finds the handler of each packet: the static class GC_FooHandler with public static void Execute(GC_Foo).
        /// </summary>
        public void Init()
        {
            foreach (Type t in s_IdByType.Keys)
            {
                MethodInfo execute = t.Assembly.GetType(t.FullName + "Handler")?.GetMethod("Execute", BindingFlags.Public | BindingFlags.Static, null, new[] { t }, null);
                if (execute != null) m_Handlers[t] = execute;
            }
        }

        /// <summary>
        /// Drops any connection and connects on a background thread; onResult gets the outcome in Tick.
        /// A new connection processes messages again, and its loss goes back to login.
        /// </summary>
        public void Connect(string host, int port, Action<bool> onResult)
        {
            Reset(true);
            CanProcessMsg = true;
            IsTrytoResetClient = false;
            TcpClient client = new TcpClient();
            m_Client = client;
            new Thread(() =>
            {
                string error = null;
                try { client.Connect(host, port); }
                catch (Exception e) { error = e.Message; }
                m_Events.Enqueue(() =>
                {
                    if (client != m_Client) return;
                    if (error != null)
                    {
                        m_Client = null;
                        LogModule.ErrorLog("NetworkSystem: connect to " + host + ":" + port + " failed: " + error);
                    }
                    if (onResult != null) onResult(error == null);
                });
                if (error == null) Receive(client);
            }) { IsBackground = true, Name = "NetworkSystem" }.Start();
        }

        void Receive(TcpClient client)
        {
            string end = "closed by the server";
            try
            {
                BinaryReader reader = new BinaryReader(client.GetStream());
                for (object packet = Decode(reader); packet != null; packet = Decode(reader))
                    if (client == m_Client) m_Queue.Enqueue(packet);
            }
            catch (Exception e) { end = e.Message; }
            client.Close();
            m_Events.Enqueue(() =>
            {
                if (client != m_Client) return;
                m_Client = null;
                LogModule.ErrorLog("NetworkSystem: connection lost: " + end);
                // The server went away (the client did not reset it itself): back to login.
                if (!IsTrytoResetClient)
                    GameManager.gameManager.BackToLogin();
            });
        }

        public void SendMessage(object packet)
        {
            TcpClient client = m_Client;
            if (client == null || !client.Connected)
            {
                LogModule.ErrorLog("NetworkSystem: not connected, " + packet.GetType().Name + " not sent");
                return;
            }
            byte[] frame = Encode(packet);
            try { client.GetStream().Write(frame, 0, frame.Length); }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                LogModule.ErrorLog("NetworkSystem: " + packet.GetType().Name + " not sent: " + e.Message);
            }
        }

        /// <summary>
        /// Called every frame: reports connect results, then dispatches queued packets while CanProcessMsg holds
        /// (a handler may clear it to hold the rest).
        /// </summary>
        public void Tick()
        {
            while (m_Events.TryDequeue(out Action report)) report();
            while (CanProcessMsg && m_Queue.TryDequeue(out object packet))
            {
                Type t = packet.GetType();
                if (m_Handlers.TryGetValue(t, out MethodInfo execute))
                    execute.Invoke(null, BindingFlags.DoNotWrapExceptions, null, new[] { packet }, null);
                else if (m_Unhandled.Add(t))
                    LogModule.ErrorLog("NetworkSystem: no handler for " + t.Name);
            }
        }

        public void ClearQueuedMsg()
        {
            m_Queue.Clear();
        }

        /// <summary>
        /// Closes the connection; bClearMsg drops the packets not yet dispatched.
        /// </summary>
        public void Reset(bool bClearMsg)
        {
            TcpClient client = m_Client;
            m_Client = null;
            if (client != null) client.Close();
            if (bClearMsg) ClearQueuedMsg();
        }

        public void Shutdown()
        {
            Reset(true);
        }

        /// <summary>
        /// Asks the server for a role of the create-role screen's class (KneadFaceData.CurCreatePlayerId).
        /// </summary>
        public void CreateRole(string name, SMDKneadFaceFinalData kneadFace)
        {
            SendMessage(new CG_CreateRole { Name = name, CreatePlayerId = GameManager.gameManager.PlayerDataPool.KneadFaceData.CurCreatePlayerId, KneadFace = kneadFace });
        }
    }
}

namespace Games.Network
{
    /// <summary>
    /// MissionManager.cs names the client Games.Network.NetworkSystem: the same object as Shark.NetworkSystem.
    /// </summary>
    public static class NetworkSystem
    {
        public static Shark.NetworkSystem Instance { get { return Shark.NetworkSystem.Instance; } }
    }
}
