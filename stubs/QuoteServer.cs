// Stand-in for the public quote servers qt.gtimg.cn and data.gtimg.cn: a small HTTP server on
// 127.0.0.1, reached as WebClient's proxy, that answers /q=CODE, /q=s_CODE and
// /flashdata/hushen/{daily/16,weekly,monthly,minute}/CODE.js from the files in stubs/data.
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Stubs
{
    public class QuoteServer
    {
        readonly TcpListener listener;
        readonly string folder;

        public QuoteServer(int port, string folder)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            this.folder = folder;
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                // Serves one connection at a time on a single thread and reads only the request
                // line, so concurrent requests wait their turn, unlike the public quote servers.
                while (true)
                    using (TcpClient client = listener.AcceptTcpClient())
                    using (NetworkStream stream = client.GetStream())
                    {
                        var reader = new StreamReader(stream);
                        Match m = Regex.Match(reader.ReadLine() ?? "", @"^GET (?:http://[^/]+)?(/\S*)");
                        while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                        string body = m.Success ? Answer(m.Groups[1].Value) : null;
                        byte[] data = Encoding.UTF8.GetBytes(body ?? "");
                        byte[] head = Encoding.ASCII.GetBytes((body == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK")
                            + "\r\nContent-Type: text/plain; charset=utf-8\r\nConnection: close\r\nContent-Length: " + data.Length + "\r\n\r\n");
                        stream.Write(head, 0, head.Length);
                        stream.Write(data, 0, data.Length);
                    }
            }) { IsBackground = true }.Start();
        }

        string Answer(string path)
        {
            Match q = Regex.Match(path, @"^/q=(s_)?(\w+)$");
            if (q.Success)
            {
                string code = q.Groups[2].Value, file = Path.Combine(folder, code + ".txt");
                if (!File.Exists(file))
                    return "pv_none_match=1;";
                string[] f = File.ReadAllText(file).Trim().Split('~');
                if (q.Groups[1].Success)
                    f = new[] { f[0], f[1], f[2], f[3], f[31], f[32] };
                return "v_" + q.Groups[1].Value + code + "=\"" + string.Join("~", f) + "\";";
            }
            Match k = Regex.Match(path, @"^/flashdata/hushen/(\w+)/(?:16/)?(\w+)\.js$");
            string lines = k.Success ? Path.Combine(folder, k.Groups[1].Value, k.Groups[2].Value + ".txt") : "";
            if (!File.Exists(lines))
                return null;
            return k.Groups[1].Value + "_data=\"" + string.Concat(File.ReadAllLines(lines).Select(l => l + "\\n\\\n")) + "\";";
        }
    }
}
