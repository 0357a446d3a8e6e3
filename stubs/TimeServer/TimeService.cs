// Stand-in for the internet time service that GameTool.GetTime asks: a local HTTP server that
// answers any GET (as a proxy, HTTP_PROXY=http://127.0.0.1:PORT, or directly) with "0=" and the
// current time in Unix milliseconds. Start: dotnet run --project stubs/TimeServer -- [port]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static class TimeService
{
    /// <summary>Listens on 127.0.0.1:port (0 picks a free port); the listener's port is in LocalEndpoint.</summary>
    public static TcpListener Start(int port)
    {
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Answer(client));
            }
        });
        return listener;
    }

    static void Answer(TcpClient client)
    {
        using (client)
        using (var stream = client.GetStream())
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            string line;
            while (!string.IsNullOrEmpty(line = reader.ReadLine())) { }
            string body = "0=" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            string head = "HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
            byte[] bytes = Encoding.ASCII.GetBytes(head + body);
            stream.Write(bytes, 0, bytes.Length);
        }
    }

    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8011;
        var listener = Start(port);
        Console.WriteLine("time service on " + listener.LocalEndpoint);
        Task.Delay(-1).Wait();
    }
}
