/*
 * Tests client sessions in two ways. The socket tests connect a BrowseSession to a loopback
 * listener where the test plays the server: it writes and reads length-prefixed frames and catches
 * what the session posts through Proxy. The territory tests call message handlers directly on a
 * session tied to a Territory and check the territory's buildings and clock. Connect sets the
 * static ClientSession.MessageMap before starting, and each socket test closes the session, the
 * server client and the listener in finally.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;

using Xunit;

using SessionMessage;
using TerritoryMessage;
using ZalviTix;

public class MessageTests
{
    /// <summary>
    /// Collects what a session posts, as GameLogic would queue it.
    /// </summary>
    private class Proxy : MessageProxy
    {
        /// <summary>
        /// A blocking collection lets Next wait, up to a timeout, for handlers posted after it is
        /// called.
        /// </summary>
        public BlockingCollection<MessageHandler> Posted = new BlockingCollection<MessageHandler>();

        public void PostMessage(MessageHandler handler, ClientSession session)
        {
            Posted.Add(handler);
        }

        /// <summary>
        /// Takes posts in order, drops any that are not a T and returns the first T. It returns
        /// null when a take waits 10000 ms with nothing posted, and dropped handlers are gone for
        /// later calls.
        /// </summary>
        public T Next<T>() where T : class, MessageHandler
        {
            MessageHandler handler;
            while (Posted.TryTake(out handler, 10000))
            {
                T found = handler as T;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    private class RecordedRequest : RequestPackage
    {
        public ResponsePackage Received;

        /// <summary>
        /// Only stores the response, so a test can check which object reached the request.
        /// </summary>
        public override void Response(object context, ResponsePackage responsePackage)
        {
            Received = responsePackage;
        }
    }

    /// <summary>
    /// One frame as the server writes it: the length, then the text in the StringStream layout.
    /// </summary>
    private static void WriteFrame(Stream stream, string json)
    {
        byte[] body = StringStream.StringToBytes(json);
        // The prefix is the byte count of the converted body, not the string length, written as
        // four bytes in BitConverter's machine byte order. For example, a 50-byte body goes out as
        // 4 bytes holding 50, then the 50 bytes.
        stream.Write(BitConverter.GetBytes(body.Length), 0, 4);
        stream.Write(body, 0, body.Length);
    }

    private static JsonElement ReadFrame(Stream stream)
    {
        byte[] length = ReadExactly(stream, 4);
        byte[] body = ReadExactly(stream, BitConverter.ToInt32(length, 0));
        return JsonDocument.Parse(StringStream.StreamToString(new MemoryStream(body))).RootElement;
    }

    private static byte[] ReadExactly(Stream stream, int count)
    {
        byte[] data = new byte[count];
        int read = 0;
        while (read < count)
        {
            // Read may return fewer bytes than asked, so the loop continues until count is
            // reached. A return of 0 means the stream closed, which throws rather than giving back
            // part of a frame.
            int n = stream.Read(data, read, count - read);
            if (n <= 0)
            {
                throw new EndOfStreamException();
            }
            read += n;
        }
        return data;
    }

    /// <summary>
    /// A session connected to a loopback listener, with the server's end of the connection.
    /// </summary>
    private static BrowseSession Connect(Proxy proxy, out TcpClient server, out TcpListener listener)
    {
        ClientSession.MessageMap = TerritoryMessageMap.Map;
        // Port 0 lets the system choose a free port, which is read back from LocalEndpoint for
        // Start.
        listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        BrowseSession session = new BrowseSession(null, null);
        session.Start(IPAddress.Loopback.ToString(), ((IPEndPoint)listener.LocalEndpoint).Port, proxy);
        // Blocks until the session's Start has connected. The receive timeout makes ReadFrame
        // throw instead of waiting forever when nothing is sent.
        server = listener.AcceptTcpClient();
        server.ReceiveTimeout = 10000;
        return session;
    }

    [Fact]
    public void PushedFrameBecomesItsHandlerWithFieldsFilled()
    {
        Proxy proxy = new Proxy();
        TcpClient server;
        TcpListener listener;
        BrowseSession session = Connect(proxy, out server, out listener);
        try
        {
            WriteFrame(server.GetStream(),
                "{\"Command\":\"RPC_GS2C_AddBuilding\",\"building\":{\"ID\":7,\"Level\":2,\"Position\":130,\"Name\":\"Keep\"}}");

            RPC_GS2C_AddBuilding message = proxy.Next<RPC_GS2C_AddBuilding>();

            Assert.NotNull(message);
            Assert.Equal(7, message.building.ID);
            Assert.Equal(2, message.building.Level);
            Assert.Equal(130, message.building.Position);
            Assert.Equal("Keep", message.building.Name);
        }
        finally
        {
            session.Close();
            server.Close();
            listener.Stop();
        }
    }

    [Fact]
    public void ResponseWithContextHandleReachesItsRequest()
    {
        Proxy proxy = new Proxy();
        TcpClient server;
        TcpListener listener;
        BrowseSession session = Connect(proxy, out server, out listener);
        try
        {
            // The first frame is the time request the session sends on connecting.
            ReadFrame(server.GetStream());
            RecordedRequest request = new RecordedRequest();
            session.Request(request);
            JsonElement sent = ReadFrame(server.GetStream());
            Assert.Equal("RecordedRequest", sent.GetProperty("Command").GetString());
            // The handle the session put on the request is sent back in the response, so the
            // session can match the response to this request.
            int handle = sent.GetProperty("contextHandle").GetInt32();

            WriteFrame(server.GetStream(),
                "{\"Command\":\"RPC_Response\",\"contextHandle\":" + handle + ",\"result\":5}");
            RPC_Response response = proxy.Next<RPC_Response>();
            // Handle is called here, as the queue's consumer would call it, and delivers the
            // response to the waiting request.
            response.Handle(session);

            Assert.Same(response, request.Received);
            Assert.Equal(5, ((RPC_Response)request.Received).result);
        }
        finally
        {
            session.Close();
            server.Close();
            listener.Stop();
        }
    }

    /// <summary>
    /// A territory on its own session, joined as GameUser joins them; the handlers reach GameLogic
    /// through GameData.
    /// </summary>
    private static BrowseSession TerritorySession()
    {
        GameLogic logic = new UnityEngine.GameObject("GlobalObject").AddComponent<GameLogic>();
        // GetSetMethod(true) returns the non-public setter, through which the new GameLogic
        // becomes the one GameData exposes.
        typeof(GameData).GetProperty("GameLogic").GetSetMethod(true).Invoke(null, new object[] { logic });
        // Territory 3 matches the Territory that Building gives every Data_Building.
        Territory territory = new Territory(3, GameData.Instance);
        territory.Session = new BrowseSession(GameData.Instance, territory);
        return territory.Session;
    }

    private static Data_Building Building(int id, int level)
    {
        Data_Building building = new Data_Building();
        building.ID = id;
        building.Territory = 3;
        building.Level = level;
        return building;
    }

    [Fact]
    public void BuildingMessagesLeaveTheTerritoryHoldingWhatTheySaid()
    {
        BrowseSession session = TerritorySession();
        Territory territory = session.Territory;

        new RPC_GS2C_LoadBuildingList() { listBuilding = new List<Data_Building>() { Building(1, 1), Building(2, 1) } }.Handle(session);
        Assert.Equal(new[] { 1, 2 }, new List<int>(territory.mBuildingMap.Keys).ToArray());

        new RPC_GS2C_AddBuilding() { building = Building(3, 0) }.Handle(session);
        Assert.Equal(0, territory.mBuildingMap[3].mData.Level);

        BuildingUnion kept = territory.mBuildingMap[2];
        // An update changes the BuildingUnion already in the map rather than replacing it, which
        // Assert.Same checks.
        new RPC_GS2C_UpdateBuilding() { building = Building(2, 4) }.Handle(session);
        Assert.Same(kept, territory.mBuildingMap[2]);
        Assert.Equal(4, territory.mBuildingMap[2].mData.Level);

        new RPC_GS2C_RemoveBuilding() { buildingID = 1 }.Handle(session);
        Assert.False(territory.mBuildingMap.ContainsKey(1));
        Assert.Equal(2, territory.mBuildingMap.Count);
    }

    [Fact]
    public void ALateTimeReplySetsTheClockFromItsArrival()
    {
        BrowseSession session = TerritorySession();
        typeof(GameLogic).GetProperty("CurrentTerritory").GetSetMethod(true).Invoke(GameData.GameLogic, new object[] { session.Territory });
        DateTime now = DateTime.UtcNow;

        // Asked three minutes ago of a server whose clock agrees with this one.
        new RPC_GS2C_AdjustTime() { territoryTime = now, clientTime = now.AddMinutes(-3) }.Handle(session);
        // The reply's server time equals the local time now, while its asking time is three
        // minutes earlier. A clock set from arrival should therefore read about now, and an offset
        // of three minutes would fall outside the ±5 s range.
        Assert.InRange((TerritoryTime.GetServerTime() - DateTime.UtcNow).TotalSeconds, -5, 5);
    }
}
