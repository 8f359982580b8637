// Stand-in for the game's server (not rebuilt): a small HTTP server on 127.0.0.1 that answers the calls the
// client makes (announcements from announce.json beside it, accounts, cloud saves) and keeps, in memory, what
// it is sent. The client keeps its URL; the standard http_proxy setting points it here, so the request line
// holds the absolute URL.  Start: dotnet run --project stubs/GameServer [PORT]   (default 8080)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

public class GameServer
{
    readonly TcpListener listener;
    readonly Dictionary<string, string> accounts = new Dictionary<string, string>();   // AccountName -> AccountID
    readonly Dictionary<string, (int id, string data)> saves = new Dictionary<string, (int, string)>();   // account -> save

    public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

    // Port 0 takes a free one.
    public GameServer(int port)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Task.Run(Accept);
    }

    public void Stop() => listener.Stop();

    static void Main(string[] args)
    {
        GameServer server = new GameServer(args.Length > 0 ? int.Parse(args[0]) : 8080);
        Console.WriteLine("game server stand-in: http_proxy=http://127.0.0.1:" + server.Port);
        Thread.Sleep(Timeout.Infinite);
    }

    async Task Accept()
    {
        while (true) {
            TcpClient client;
            try { client = await listener.AcceptTcpClientAsync(); } catch (Exception) { return; }
            _ = Task.Run(() => Serve(client));
        }
    }

    void Serve(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream()) {
            string[] request = ReadLine(stream).Split(' ');
            int length = 0;
            for (string line; (line = ReadLine(stream)) != string.Empty;) {
                string[] header = line.Split(':', 2);
                string name = header[0].Trim().ToLowerInvariant();
                if (name == "content-length") length = int.Parse(header[1]);
                if (name == "expect") Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
            }
            byte[] body = new byte[length];
            for (int read = 0; read < length;) read += stream.Read(body, read, length - read);
            Uri url = new Uri(new Uri("http://127.0.0.1/"), request[1]);
            Dictionary<string, string> args = Params(url.Query.TrimStart('?'));
            foreach (var kv in Params(Encoding.UTF8.GetString(body))) args[kv.Key] = kv.Value;
            string answer;
            lock (this) answer = Answer(url.AbsolutePath, args);
            byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "not found");
            Write(stream, (answer == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK")
                + "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(bytes, 0, bytes.Length);
        }
    }

    string Answer(string path, Dictionary<string, string> args)
    {
        switch (path) {
        case "/api/getannounce":
            return "{\"status\":true,\"data\":" + File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "announce.json")) + "}";
        case "/api/getdata1":
            string name = JsonDocument.Parse(args["Where"]).RootElement.GetProperty("AccountName").GetString();
            return "{\"status\":1,\"data\":[" + (accounts.TryGetValue(name, out string id) ? "{\"AccountID\":\"" + id + "\"}" : "") + "]}";
        case "/account/createrole":
            if (accounts.ContainsKey(args["AccountName"])) return "{\"status\":-2}";
            accounts[args["AccountName"]] = (accounts.Count + 1).ToString();
            return "{\"status\":1,\"data\":{\"accountID\":\"" + accounts.Count + "\"}}";
        case "/api/savedata":
            int saveid = saves.TryGetValue(args["Account"], out var old) ? old.id : saves.Count + 1;
            saves[args["Account"]] = (saveid, JsonDocument.Parse(args["Data"]).RootElement.GetRawText());
            return "{\"status\":0,\"SaveID\":" + saveid + "}";
        case "/api/getsavedata":
            return saves.TryGetValue(args["Account"], out var save) ? "{\"status\":0,\"data\":" + save.data + "}" : "{\"status\":1}";
        }
        return null;
    }

    static Dictionary<string, string> Params(string s)
    {
        Dictionary<string, string> args = new Dictionary<string, string>();
        foreach (string pair in s.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
            string[] kv = pair.Split('=', 2);
            args[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : string.Empty;
        }
        return args;
    }

    static string ReadLine(Stream stream)
    {
        List<byte> line = new List<byte>();
        for (int b; (b = stream.ReadByte()) >= 0 && b != '\n';) if (b != '\r') line.Add((byte)b);
        return Encoding.UTF8.GetString(line.ToArray());
    }

    static void Write(Stream stream, string s)
    {
        byte[] bytes = Encoding.ASCII.GetBytes(s);
        stream.Write(bytes, 0, bytes.Length);
    }
}
