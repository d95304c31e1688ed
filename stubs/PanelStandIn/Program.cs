// Stand-in for the alarm panel device: answers discovery, the binary protocol and HTTP from data/*.json.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

static class PanelStandIn
{
    static readonly byte[] Indexed = { 0x80, 0x81, 0x82, 0x83, 0x8B, 0x8C };
    static JObject data = new JObject();
    static string identity, upload;

    static void Log(string s) { lock (Indexed) { Console.WriteLine(s); Console.Out.Flush(); } }
    static string Hex(byte[] b) => BitConverter.ToString(b).Replace("-", " ");
    static byte[] FromHex(string h) => h.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(x => Convert.ToByte(x, 16)).ToArray();
    // Password bytes as the program sends them: packed BCD, missing digits are nibble F ("1234" -> 12 34 FF).
    static byte[] Bcd(string p) => FromHex(string.Join(" ", Enumerable.Range(0, 3).Select(i => (p + "FFFFFF").Substring(2 * i, 2))));

    static void Main(string[] args)
    {
        string ip = "127.0.0.1", dir = null, exe = AppDomain.CurrentDomain.BaseDirectory;
        int port = 80;
        for (int i = 0; i + 1 < args.Length; i += 2)
            switch (args[i])
            {
                case "--ip": ip = args[i + 1]; break;
                case "--port": port = int.Parse(args[i + 1]); break;
                case "--data": dir = args[i + 1]; break;
                case "--upload": upload = args[i + 1]; break;
            }
        dir = dir ?? (Directory.Exists(Path.Combine(exe, "data")) ? Path.Combine(exe, "data") : Path.Combine(exe, "../../../data"));
        foreach (string f in Directory.GetFiles(dir, "*.json").OrderBy(f => f))
            data.Merge(JObject.Parse(File.ReadAllText(f)), new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Concat });
        JObject id = (JObject)data["identity"];
        id["ip"] = ip;
        id["port"] = port;
        identity = id.ToString(Formatting.None);
        upload = upload ?? (string)data["upload"] ?? "/tmp/panel-upload.rad";

        Socket udp = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        udp.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
        udp.Bind(new IPEndPoint(IPAddress.Broadcast, 1201));
        new Thread(() => Discovery(udp)) { IsBackground = true }.Start();

        TcpListener listener = new TcpListener(IPAddress.Parse(ip), port);
        listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
        listener.Start();
        Log($"LISTEN {ip}:{port} data {Path.GetFullPath(dir)} upload {upload}");
        while (true)
        {
            TcpClient c = listener.AcceptTcpClient();
            c.NoDelay = true;
            new Thread(() => Serve(c)) { IsBackground = true }.Start();
        }
    }

    // Broadcast "whosthere" on 1201 -> identity JSON from another socket to sender:1201, ~50 ms later.
    static void Discovery(Socket udp)
    {
        byte[] buf = new byte[1500];
        while (true)
        {
            EndPoint from = new IPEndPoint(IPAddress.Any, 0);
            int n = udp.ReceiveFrom(buf, ref from);
            string msg = Encoding.ASCII.GetString(buf, 0, n);
            Log($"UDP {from} {msg}");
            if (msg != "whosthere") continue;
            Thread.Sleep(50);
            using (UdpClient reply = new UdpClient())
                reply.Send(Encoding.ASCII.GetBytes(identity), identity.Length, new IPEndPoint(((IPEndPoint)from).Address, 1201));
        }
    }

    // One port for all: 0x02 = binary frame (02 + body length LE32 + body, many per connection),
    // "whosthere" = identity JSON, anything else = one HTTP request.
    static void Serve(TcpClient c)
    {
        using (c)
        using (NetworkStream s = c.GetStream())
            try
            {
                for (int first; (first = s.ReadByte()) >= 0;)
                    if (first == 0x02) Binary(s, Read(s, BitConverter.ToInt32(Read(s, 4), 0)));
                    else if (first == 'w') { Read(s, 8); Log("TCP whosthere"); Send(s, Encoding.ASCII.GetBytes(identity)); }
                    else { Http(s, (byte)first); return; }
            }
            catch (Exception e) { Log("ERR " + e.Message); }
    }

    static byte[] Read(Stream s, int n)
    {
        byte[] b = new byte[n];
        for (int i = 0, r; i < n; i += r)
            if ((r = s.Read(b, i, n - i)) <= 0) throw new EndOfStreamException();
        return b;
    }

    static void Send(Stream s, byte[] b)
    {
        s.Write(b, 0, b.Length);
        s.Flush();
        Log("TX " + Hex(b));
    }

    // Body: cmd, sub, len, 4 zeros, [index], 3 password bytes, ... Replies come from data "replies":
    // key "CMD SUB IDX @SLOT" (asked with that user's password), "CMD SUB IDX" or "CMD SUB" (hex),
    // value = list of hex frames or {"delay": ms, "frames": [...]};
    // no record = ack (header, [index], status 0); "frames": [] = no answer.
    static void Binary(Stream s, byte[] b)
    {
        Log("RX " + Hex(b));
        bool indexed = Array.IndexOf(Indexed, b[0]) >= 0;
        JToken user = data["users"]?.FirstOrDefault(u => Bcd((string)u["password"]).SequenceEqual(b.Skip(indexed ? 8 : 7).Take(3)));
        if (user == null) { Send(s, new byte[] { 0xFF }); return; }
        if (b[0] == 0x88) { Send(s, new byte[] { 0x88, 0, 2, 0, 0, 0, 0, (byte)(int)user["slot"], (byte)(int)user["privilege"] }); return; }
        string key = $"{b[0]:X2} {b[1]:X2}";
        JToken rec = (indexed ? data["replies"]?[$"{key} {b[7]:X2} @{user["slot"]}"] ?? data["replies"]?[$"{key} {b[7]:X2}"] : null) ?? data["replies"]?[key];
        JToken frames = rec is JObject ? rec["frames"] : rec;
        Thread.Sleep((int?)(rec as JObject)?["delay"] ?? 20);
        if (frames == null)
            frames = new JArray(Hex(b.Take(2).Concat(indexed ? new byte[] { 2, 0, 0, 0, 0, b[7], 0 } : new byte[] { 1, 0, 0, 0, 0, 0 }).ToArray()));
        foreach (JToken f in frames)
        {
            byte[] reply = FromHex((string)f);
            if (indexed && reply.Length > 8) reply[7] = b[7];
            Send(s, reply);
            Thread.Sleep(30);
        }
    }

    // GET: data "http" keyed by path+query, else by path; the JSON value is the body (a string as is). POST upload.cgi:
    // firmware packet, unless "http" holds a reply for it (e.g. "/upload.cgi?p=000000": "ERR").
    static void Http(Stream s, byte first)
    {
        List<byte> head = new List<byte> { first };
        while (!Encoding.ASCII.GetString(head.ToArray()).EndsWith("\r\n\r\n"))
            head.Add(Read(s, 1)[0]);
        string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
        Log("HTTP " + lines[0]);
        string Header(string name) => lines.Skip(1).Where(l => l.StartsWith(name + ":", StringComparison.OrdinalIgnoreCase)).Select(l => l.Substring(name.Length + 1).Trim()).FirstOrDefault();
        string[] req = lines[0].Split(' ');
        if (Header("Expect") == "100-continue") s.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"), 0, 25);
        byte[] body = Read(s, int.Parse(Header("Content-Length") ?? "0"));
        JToken file = data["http"]?[req[1]] ?? data["http"]?[req[1].Split('?')[0]];
        string text = req[0] == "POST" && req[1].StartsWith("/upload.cgi") && file == null ? Upload(body)
            : file?.Type == JTokenType.String ? (string)file : file?.ToString(Formatting.None) ?? "";
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        string status = req[0] == "POST" || file != null ? "200 OK" : "404 Not Found";
        if (req[0] == "POST" && req[1].StartsWith("/cloud/"))
        {
            text = Cloud(req[1], Header("Authorization"), JObject.Parse(Encoding.UTF8.GetString(body)));
            bytes = Encoding.UTF8.GetBytes(text);
            status = text.Contains("\"erro\"") ? "400 Bad Request" : status;
        }
        bytes = Encoding.ASCII.GetBytes($"HTTP/1.1 {status}\r\nContent-Type: application/json\r\nContent-Length: {bytes.Length}\r\nConnection: close\r\n\r\n").Concat(bytes).ToArray();
        s.Write(bytes, 0, bytes.Length);
        Log($"HTTP {status} {text.Length} chars");
    }

    // Stand-in for the monitoring cloud: sign-in checks the e-mail and password of data "cloud" and returns its
    // id token; the link call checks that token as Bearer and the panel's token.json token as pin.
    static string Cloud(string path, string auth, JObject req)
    {
        JToken c = data["cloud"];
        if (path.StartsWith("/cloud/signin"))
            return (string)req["email"] == (string)c["email"] && (string)req["password"] == (string)c["password"]
                ? new JObject { ["idToken"] = c["idToken"] }.ToString(Formatting.None) : "{\"erro\":\"E-mail ou senha inválidos.\"}";
        return auth == "Bearer " + c["idToken"] && (string)req["pin"] == (string)data["http"]["/token.json"]["token"]
            ? "{}" : "{\"erro\":\"Token da central inválido.\"}";
    }

    // Packet: id LE16, size LE16, flag, data(size), CRC-32/MPEG-2 big-endian over the first size+5 bytes.
    static string Upload(byte[] p)
    {
        int id = p[0] | p[1] << 8, size = p[2] | p[3] << 8;
        uint crc = 0xFFFFFFFF;
        for (int i = 0; i < size + 5; i++)
        {
            crc ^= (uint)p[i] << 24;
            for (int k = 0; k < 8; k++) crc = (crc & 0x80000000) != 0 ? (crc << 1) ^ 0x04C11DB7 : crc << 1;
        }
        bool ok = crc == (uint)(p[size + 5] << 24 | p[size + 6] << 16 | p[size + 7] << 8 | p[size + 8]);
        Log($"UPLOAD id {id} size {size} flag {p[4]} crc {(ok ? "ok" : "bad")}");
        if (!ok) return "ERR";
        using (FileStream f = new FileStream(upload, id == 0 ? FileMode.Create : FileMode.OpenOrCreate))
        {
            f.Position = id * 1024L;
            f.Write(p, 5, size);
        }
        return "OK";
    }
}
