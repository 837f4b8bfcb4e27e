// Stand-in for the game server: TCP on 127.0.0.1, packets framed and coded as the client's NetworkSystem does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Shark;

public partial class GameServerHost
{
    public class Client
    {
        public int Id;
        public TcpClient Tcp;
    }

    readonly TcpListener m_Listener;
    readonly TextWriter m_Out;
    readonly string m_PlayersFile;
    readonly List<Client> m_Clients = new List<Client>();
    int m_LastId;

    /// <summary>
    /// The players by account, read from the JSON file given (written back by SavePlayers) or kept in memory.
    /// </summary>
    public readonly JObject Players;

    public int Port { get { return ((IPEndPoint)m_Listener.LocalEndpoint).Port; } }

    GameServerHost(int port, string playersFile, TextWriter output)
    {
        m_Listener = new TcpListener(IPAddress.Loopback, port);
        m_PlayersFile = playersFile;
        m_Out = output;
        Players = playersFile != null && File.Exists(playersFile) ? JObject.Parse(File.ReadAllText(playersFile)) : new JObject();
    }

    /// <summary>
    /// Listens on 127.0.0.1:port (0 picks a free port) and serves each client on its own thread,
    /// printing one line to output for each packet it gets or sends.
    /// </summary>
    public static GameServerHost Start(int port, string playersFile, TextWriter output)
    {
        GameServerHost host = new GameServerHost(port, playersFile, output);
        host.m_Listener.Start();
        new Thread(host.Accept) { IsBackground = true, Name = "GameServer" }.Start();
        return host;
    }

    void Accept()
    {
        try
        {
            while (true)
            {
                Client client = new Client { Tcp = m_Listener.AcceptTcpClient() };
                lock (m_Clients)
                {
                    client.Id = ++m_LastId;
                    m_Clients.Add(client);
                }
                Print(client, "connected");
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }
        catch (Exception e) when (e is SocketException || e is ObjectDisposedException) { } // stopped
    }

    void Serve(Client client)
    {
        string end = "closed";
        try
        {
            BinaryReader reader = new BinaryReader(client.Tcp.GetStream());
            for (object packet = NetworkSystem.Decode(reader); packet != null; packet = NetworkSystem.Decode(reader))
            {
                Print(client, "recv " + packet.GetType().Name + " " + JsonConvert.SerializeObject(packet));
                Answer(client, packet);
            }
        }
        catch (Exception e) { end = "dropped: " + e.Message; }
        lock (m_Clients) m_Clients.Remove(client);
        client.Tcp.Close();
        Print(client, end);
    }

    /// <summary>
    /// Each area answers the packets it knows; any other (CG_SynchronizeInformation, CG_ClearCopySceneCD_Ask,
    /// CG_RequestBuyGoods_Ask) gets none.
    /// </summary>
    void Answer(Client client, object packet)
    {
        AnswerLogin(client, packet);
        AnswerPData(client, packet);
        AnswerMission(client, packet);
        AnswerMenus(client, packet);
        AnswerRedPay(client, packet);
    }

    public void Send(Client client, object packet)
    {
        byte[] frame = NetworkSystem.Encode(packet);
        lock (client) client.Tcp.GetStream().Write(frame, 0, frame.Length);
        Print(client, "send " + packet.GetType().Name + " " + JsonConvert.SerializeObject(packet));
    }

    public void SendToAll(object packet)
    {
        Client[] clients;
        lock (m_Clients) clients = m_Clients.ToArray();
        foreach (Client client in clients) Send(client, packet);
    }

    public void SavePlayers()
    {
        if (m_PlayersFile != null) File.WriteAllText(m_PlayersFile, Players.ToString());
    }

    public void Stop()
    {
        m_Listener.Stop();
        lock (m_Clients) foreach (Client client in m_Clients) client.Tcp.Close();
        SavePlayers();
    }

    void Print(Client client, string line)
    {
        lock (m_Out) m_Out.WriteLine("[" + client.Id + "] " + line);
    }
}
