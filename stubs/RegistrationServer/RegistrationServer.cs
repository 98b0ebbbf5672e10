// Stand-in for the registration server, OnlineGIO.php, which the registration state machines ask
// (GAction=RequestRegistration, ReturnIP and RequestGameAccessLevel), and so also for the billing
// behind the shop pages: a licence server is not rebuilt, so this one always refuses, in the reply
// forms that the state machines parse:
//   RequestRegistration     "2"  the order ID and email are not on record (NOMATCH)
//   RequestGameAccessLevel  "0"  no purchase is on record: unpaid (NOMATCH)
//   ReturnIP                the caller's own address
//   anything else           an empty reply (PROBLEM)
// It listens on 127.0.0.1 only and prints each request with its answer.
//
// dotnet run --project stubs/RegistrationServer -- [port (8041)]
// The game reaches it with TA_REGISTRATION_SERVER=http://127.0.0.1:8041.
using System;
using System.Net;
using System.Text;
using System.Threading;

public sealed class RegistrationServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    public readonly string url;

    public RegistrationServer(int port)
    {
        url = "http://127.0.0.1:" + port;
        listener.Prefixes.Add(url + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public static string Answer(string action, string caller)
    {
        switch (action)
        {
            case "RequestRegistration": return "2";
            case "RequestGameAccessLevel": return "0";
            case "ReturnIP": return caller;
            default: return "";
        }
    }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (HttpListenerException) { return; }
            catch (ObjectDisposedException) { return; }
            string answer = Answer(context.Request.QueryString["GAction"], context.Request.RemoteEndPoint.Address.ToString());
            Console.WriteLine(context.Request.Url.PathAndQuery + " -> \"" + answer + "\"");
            byte[] body = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    public void Dispose() { listener.Close(); }

    static void Main(string[] args)
    {
        using (RegistrationServer server = new RegistrationServer(args.Length > 0 ? int.Parse(args[0]) : 8041))
        {
            Console.WriteLine("registration server stand-in on " + server.url + "/, refusing every registration");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
