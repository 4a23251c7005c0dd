// Stand-in for the web server behind http://www.google.com that Pet.InternetTime asks for the time:
// a small HTTP server on 127.0.0.1 that answers every request with 200 and a Date header of the
// current time, as a web server does. The game's requests (UnityWebRequest, WWW, HttpWebRequest) go
// through the HTTP proxy `Proxy`: the one http_proxy names, else this server once started. With
// neither, or once the server stops, it is a loopback port where nothing listens, so requests fail
// at once and never leave the machine.
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;

public sealed class WebServer : IDisposable
{
    public static readonly WebProxy Proxy = new WebProxy(Environment.GetEnvironmentVariable("http_proxy") ?? ClosedPort());

#pragma warning disable CA2255
    [ModuleInitializer]
#pragma warning restore CA2255
    internal static void RouteRequests()
    {
        HttpClient.DefaultProxy = Proxy;
#pragma warning disable SYSLIB0014
        WebRequest.DefaultWebProxy = Proxy;
#pragma warning restore SYSLIB0014
    }

    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

    public Uri Address { get; }

    WebServer()
    {
        listener.Start();
        Address = new Uri("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/");
        _ = Serve();
    }

    /// <summary>Starts a server on a free loopback port and sends the game's requests to it.</summary>
    public static WebServer Start()
    {
        var server = new WebServer();
        Proxy.Address = server.Address;
        return server;
    }

    static string ClosedPort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return "http://127.0.0.1:" + port + "/";
    }

    async Task Serve()
    {
        while (true)
        {
            TcpClient client;
            try { client = await listener.AcceptTcpClientAsync(); }
            catch (Exception) { return; }
            _ = Answer(client);
        }
    }

    /// <summary>Reads the request (its head and any body) and answers 200 with the Date header.</summary>
    static async Task Answer(TcpClient client)
    {
        using (client)
        {
            try
            {
                var stream = client.GetStream();
                var head = new StringBuilder();
                var buffer = new byte[4096];
                int end;
                while ((end = head.ToString().IndexOf("\r\n\r\n", StringComparison.Ordinal)) < 0)
                {
                    int n = await stream.ReadAsync(buffer, 0, buffer.Length);
                    if (n == 0) return;
                    head.Append(Encoding.ASCII.GetString(buffer, 0, n));
                }
                int length = 0;
                foreach (var line in head.ToString(0, end).Split("\r\n"))
                    if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15).Trim());
                for (int left = length - (head.Length - end - 4); left > 0;)
                {
                    int n = await stream.ReadAsync(buffer, 0, Math.Min(buffer.Length, left));
                    if (n == 0) break;
                    left -= n;
                }
                var answer = "HTTP/1.1 200 OK\r\nDate: " + DateTime.UtcNow.ToString("r") +
                             "\r\nContent-Type: text/plain\r\nContent-Length: 2\r\nConnection: close\r\n\r\nOK";
                var bytes = Encoding.ASCII.GetBytes(answer);
                await stream.WriteAsync(bytes, 0, bytes.Length);
            }
            catch (Exception) { }
        }
    }

    /// <summary>Stops listening; the proxy then points at a port where nothing listens.</summary>
    public void Dispose() { listener.Stop(); }
}
