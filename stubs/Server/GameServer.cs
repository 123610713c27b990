// Stand-in for the game server: the TCP listener on 127.0.0.1 and the client's framing (length, header, size, JSON, gzip when large).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

/// <summary>
/// Accepts the client's territory sessions, one thread per connection.
/// </summary>
public class GameServer
{
    private const int HEAD_MAGIC = 0xA0C;
    private const int HEAD_ZIPED = 0x10000;
    private const int ZIP_MIN = 512;

    private int mPort;
    private TcpListener mListener;
    private Thread mThread;
    private volatile bool mStopping;
    private List<GameConnection> mConnections = new List<GameConnection>();

    public GameServer(int port)
    {
        mPort = port;
    }

    public void Start()
    {
        mListener = new TcpListener(IPAddress.Loopback, mPort);
        mListener.Start();
        mThread = new Thread(AcceptLoop);
        mThread.IsBackground = true;
        mThread.Start();
    }

    public void Stop()
    {
        mStopping = true;
        mListener.Stop();
        lock (mConnections)
        {
            foreach (GameConnection connection in mConnections)
            {
                connection.Close();
            }
            mConnections.Clear();
        }
    }

    private void AcceptLoop()
    {
        while (!mStopping)
        {
            TcpClient client;
            try
            {
                client = mListener.AcceptTcpClient();
            }
            catch (Exception)
            {
                break;
            }
            client.NoDelay = true;
            GameConnection connection = new GameConnection(client);
            lock (mConnections)
            {
                mConnections.Add(connection);
            }
            Thread thread = new Thread(() =>
            {
                connection.Run();
                lock (mConnections)
                {
                    mConnections.Remove(connection);
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }
    }

    /// <summary>
    /// Reads one frame: a 4-byte length in host byte order, then that many bytes. Null when the
    /// peer closed the connection.
    /// </summary>
    public static byte[] ReadFrame(Stream stream)
    {
        byte[] lengthBytes = ReadExactly(stream, 4);
        if (lengthBytes == null)
        {
            return null;
        }
        int length = BitConverter.ToInt32(lengthBytes, 0);
        if (length <= 0)
        {
            throw new IOException("Packet length error: " + length);
        }
        return ReadExactly(stream, length);
    }

    private static byte[] ReadExactly(Stream stream, int count)
    {
        byte[] buffer = new byte[count];
        int offset = 0;
        while (offset < count)
        {
            int read = stream.Read(buffer, offset, count - offset);
            if (read <= 0)
            {
                return null;
            }
            offset += read;
        }
        return buffer;
    }

    /// <summary>
    /// Frame body to JSON text: header int (magic, and the zip flag when gzipped), the UTF-8 size,
    /// then the text, gzipped or plain.
    /// </summary>
    public static string BodyToString(byte[] body)
    {
        int head = BitConverter.ToInt32(body, 0);
        if ((head & HEAD_MAGIC) != HEAD_MAGIC)
        {
            throw new IOException(string.Format("Bad stream format {0:x2}", head));
        }
        int size = BitConverter.ToInt32(body, 4);
        if ((head & HEAD_ZIPED) == HEAD_ZIPED)
        {
            using (GZipStream gzip = new GZipStream(new MemoryStream(body, 8, body.Length - 8), CompressionMode.Decompress))
            using (MemoryStream output = new MemoryStream())
            {
                gzip.CopyTo(output);
                return Encoding.UTF8.GetString(output.ToArray(), 0, Math.Min(size, (int)output.Length));
            }
        }
        return Encoding.UTF8.GetString(body, 8, size);
    }

    /// <summary>
    /// JSON text to a whole frame, length prefix included; texts over 512 UTF-8 bytes are gzipped.
    /// </summary>
    public static byte[] StringToFrame(string text)
    {
        int head = HEAD_MAGIC;
        byte[] payload = Encoding.UTF8.GetBytes(text);
        int size = payload.Length;
        if (size > ZIP_MIN)
        {
            MemoryStream ms = new MemoryStream();
            using (GZipStream gzip = new GZipStream(ms, CompressionMode.Compress))
            {
                gzip.Write(payload, 0, payload.Length);
            }
            head |= HEAD_ZIPED;
            payload = ms.ToArray();
        }
        byte[] frame = new byte[12 + payload.Length];
        Buffer.BlockCopy(BitConverter.GetBytes(8 + payload.Length), 0, frame, 0, 4);
        Buffer.BlockCopy(BitConverter.GetBytes(head), 0, frame, 4, 4);
        Buffer.BlockCopy(BitConverter.GetBytes(size), 0, frame, 8, 4);
        Buffer.BlockCopy(payload, 0, frame, 12, payload.Length);
        return frame;
    }

    /// <summary>
    /// Parses request text, leaving date strings as strings.
    /// </summary>
    public static JObject ParseJson(string text)
    {
        using (StringReader stringReader = new StringReader(text))
        using (Newtonsoft.Json.JsonTextReader reader = new Newtonsoft.Json.JsonTextReader(stringReader))
        {
            reader.DateParseHandling = Newtonsoft.Json.DateParseHandling.None;
            return (JObject)JToken.ReadFrom(reader);
        }
    }
}
