// Stand-in for the game's asset server: HTTP/1.1 on 127.0.0.1 serving the data/ folder in the forms the client reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;

/// <summary>
/// Answers GET requests for the files under dataRoot. Requests come through an HTTP proxy setting,
/// so the target may be absolute (http://host/path?query) or a plain path; the host, the query and
/// the code's own server folder (the path of RMSGlobal.SERVER_PATH) are dropped.
/// Files that do not exist as asked are made from their JSON source:
///   &lt;dir&gt;/&lt;Key&gt;.bin      = RMSGlobal.GetBytes of &lt;Key&gt;.json with the key and record types of GData's table &lt;Key&gt;
///   &lt;dir&gt;/&lt;name&gt;.jnz     = zlib of &lt;name&gt;.json
///   &lt;dir&gt;/&lt;name&gt;.unity3d = zlib of &lt;name&gt;.json (asset bundle JSON)
/// </summary>
public class AssetServer
{
    private readonly string mDataRoot;
    private readonly int mRequestedPort;
    private TcpListener mListener;
    private Thread mThread;
    private volatile bool mRunning;

    public int Port { get; private set; }

    public AssetServer(string dataRoot, int port)
    {
        mDataRoot = Path.GetFullPath(dataRoot);
        mRequestedPort = port;
        Port = port;
    }

    public void Start()
    {
        mListener = new TcpListener(IPAddress.Loopback, mRequestedPort);
        mListener.Start();
        Port = ((IPEndPoint)mListener.LocalEndpoint).Port;
        mRunning = true;
        mThread = new Thread(AcceptLoop) { IsBackground = true, Name = "AssetServer" };
        mThread.Start();
        Console.WriteLine("[asset] serving " + mDataRoot + " on http://127.0.0.1:" + Port + "/");
    }

    public void Stop()
    {
        mRunning = false;
        if (mListener != null)
            mListener.Stop();
    }

    private void AcceptLoop()
    {
        while (mRunning)
        {
            TcpClient aClient;
            try
            {
                aClient = mListener.AcceptTcpClient();
            }
            catch (SocketException)
            {
                break;
            }
            catch (ObjectDisposedException)
            {
                break;
            }
            ThreadPool.QueueUserWorkItem(_ => Serve(aClient));
        }
    }

    private void Serve(TcpClient client)
    {
        using (client)
        {
            try
            {
                NetworkStream aStream = client.GetStream();
                string aRequestLine = ReadLine(aStream);
                if (string.IsNullOrEmpty(aRequestLine))
                    return;
                // Headers are read and ignored; a GET has no body.
                string aHeader;
                while (!string.IsNullOrEmpty(aHeader = ReadLine(aStream)))
                {
                }

                string[] aParts = aRequestLine.Split(' ');
                if (aParts.Length < 2)
                {
                    Respond(aStream, 400, "Bad Request", null, aRequestLine);
                    return;
                }
                if (aParts[0] != "GET")
                {
                    Respond(aStream, 405, "Method Not Allowed", null, aRequestLine);
                    return;
                }

                byte[] aBody = GetFile(aParts[1]);
                if (aBody == null)
                    Respond(aStream, 404, "Not Found", null, aRequestLine);
                else
                    Respond(aStream, 200, "OK", aBody, aRequestLine);
            }
            catch (Exception e)
            {
                Console.WriteLine("[asset] error: " + e.Message);
            }
        }
    }

    private static string ReadLine(Stream stream)
    {
        List<byte> aLine = new List<byte>();
        int b;
        while ((b = stream.ReadByte()) >= 0)
        {
            if (b == '\n')
                break;
            if (b != '\r')
                aLine.Add((byte)b);
        }
        if (b < 0 && aLine.Count == 0)
            return null;
        return Encoding.ASCII.GetString(aLine.ToArray());
    }

    private static void Respond(Stream stream, int status, string reason, byte[] body, string requestLine)
    {
        if (body == null)
            body = Encoding.ASCII.GetBytes(status + " " + reason);
        string aHead = "HTTP/1.1 " + status + " " + reason + "\r\n"
            + "Content-Type: application/octet-stream\r\n"
            + "Content-Length: " + body.Length + "\r\n"
            + "Connection: close\r\n\r\n";
        byte[] aHeadBytes = Encoding.ASCII.GetBytes(aHead);
        stream.Write(aHeadBytes, 0, aHeadBytes.Length);
        stream.Write(body, 0, body.Length);
        stream.Flush();
        Console.WriteLine("[asset] " + requestLine + " -> " + status + " (" + body.Length + " bytes)");
    }

    /// <summary>
    /// The path under the data folder that a request target names, or null when it leaves the
    /// folder.
    /// </summary>
    public string MapPath(string target)
    {
        string aPath = target;
        int aQuery = aPath.IndexOfAny(new char[] { '?', '#' });
        if (aQuery >= 0)
            aPath = aPath.Substring(0, aQuery);
        int aScheme = aPath.IndexOf("://", StringComparison.Ordinal);
        if (aScheme >= 0)
        {
            int aHostEnd = aPath.IndexOf('/', aScheme + 3);
            aPath = aHostEnd >= 0 ? aPath.Substring(aHostEnd) : string.Empty;
        }
        aPath = Uri.UnescapeDataString(aPath).TrimStart('/');

        string aServerFolder = new Uri(RMSGlobal.SERVER_PATH).AbsolutePath.Trim('/');
        if (aServerFolder.Length > 0 && aPath.StartsWith(aServerFolder + "/", StringComparison.Ordinal))
            aPath = aPath.Substring(aServerFolder.Length + 1).TrimStart('/');

        string aFull = Path.GetFullPath(Path.Combine(mDataRoot, aPath));
        if (!aFull.StartsWith(mDataRoot + Path.DirectorySeparatorChar, StringComparison.Ordinal))
            return null;
        return aFull;
    }

    /// <summary>
    /// The bytes served for a request target, or null when there is no such file.
    /// </summary>
    public byte[] GetFile(string target)
    {
        string aPath = MapPath(target);
        if (aPath == null)
            return null;
        if (File.Exists(aPath))
            return File.ReadAllBytes(aPath);

        string aJson = Path.ChangeExtension(aPath, ".json");
        if (!File.Exists(aJson))
            return null;
        switch (Path.GetExtension(aPath))
        {
            case ".bin":
                return PackTable(Path.GetFileNameWithoutExtension(aPath), File.ReadAllBytes(aJson));
            case ".jnz":
            case ".unity3d":
                return Compress(File.ReadAllBytes(aJson));
        }
        return null;
    }

    /// <summary>
    /// Packs a table's JSON ({key: record}) with RMSGlobal.GetBytes, using the key and record
    /// types of the GData table whose file key is key.
    /// </summary>
    public static byte[] PackTable(string key, byte[] json)
    {
        Type[] aTypes = FindTableTypes(key);
        if (aTypes == null)
        {
            Console.WriteLine("[asset] no GData table with file key " + key);
            return null;
        }
        MethodInfo aGetBytes = typeof(RMSGlobal).GetMethod("GetBytes").MakeGenericMethod(aTypes);
        return (byte[])aGetBytes.Invoke(null, new object[] { json });
    }

    /// <summary>
    /// TKey and TValue of GData's DictionaryEx field whose file key is key.
    /// </summary>
    public static Type[] FindTableTypes(string key)
    {
        Type aTableType = typeof(GData.DictionaryEx<,>);
        foreach (FieldInfo aField in typeof(GData).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
        {
            Type aFieldType = aField.FieldType;
            if (!aFieldType.IsGenericType || aFieldType.GetGenericTypeDefinition() != aTableType)
                continue;
            object aTable = aField.GetValue(null);
            if (aTable == null)
                continue;
            FieldInfo aFileName = aFieldType.GetField("mFileName", BindingFlags.NonPublic | BindingFlags.Instance);
            if (aFileName != null && (string)aFileName.GetValue(aTable) == key)
                return aFieldType.GetGenericArguments();
        }
        return null;
    }

    public static byte[] Compress(byte[] data)
    {
        using (MemoryStream aOut = new MemoryStream())
        {
            using (ZLibStream aZ = new ZLibStream(aOut, CompressionLevel.Optimal))
            {
                aZ.Write(data, 0, data.Length);
            }
            return aOut.ToArray();
        }
    }
}
