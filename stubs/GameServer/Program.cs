// Stand-in for the game server: OnlineGIO.php and PilotIDCheck.php, which the game reaches through
// the host map TA_HOSTS (www.dorverix.example=127.0.0.1:8040) and L1_GameSession through
// TA_GAME_SERVER (http://127.0.0.1:8040). It listens on 127.0.0.1 only, logs every request (the
// path and query, one a line, appended to a file and printed) and keeps the games it is sent:
//   SetGData3 keeps gData under gID; GetGData answers the game kept under gID, else empty.
//   GetGameAccessLevel answers "free", the version an empty reply gives (FileIO_script sets FREE
//     unless "full"; L1_GameSession plays free); FileIO_script then counts the game as expired.
//   GetExpirationDate, MarkBegin, MarkEnd, PilotIDCheck.php and all else are answered empty.
//
// dotnet run --project stubs/GameServer -- [port (8040)] [file (GameServer.log)]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public static class GameServer
{
	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8040;
		string logFile = args.Length > 1 ? args[1] : "GameServer.log";
		Start(port, logFile);
		Console.WriteLine("game server stand-in on http://127.0.0.1:" + port + "/, logging requests in " + logFile);
		Thread.Sleep(Timeout.Infinite);
	}

	// Answers requests on a background thread until the listener is stopped.
	public static HttpListener Start(int port, string logFile)
	{
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Dictionary<string, string> games = new Dictionary<string, string>();
		new Thread(() =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { return; }
				string line = context.Request.Url.PathAndQuery;
				File.AppendAllText(logFile, line + "\n");
				Console.WriteLine(line);
				byte[] reply = Encoding.UTF8.GetBytes(Answer(games, context.Request));
				context.Response.StatusCode = 200;
				context.Response.OutputStream.Write(reply, 0, reply.Length);
				context.Response.Close();
			}
		}) { IsBackground = true }.Start();
		return listener;
	}

	static string Answer(Dictionary<string, string> games, HttpListenerRequest request)
	{
		if (!request.Url.AbsolutePath.EndsWith("/OnlineGIO.php")) return "";
		string id = request.QueryString["gID"] ?? "";
		switch (request.QueryString["GAction"])
		{
			case "SetGData3": games[id] = request.QueryString["gData"] ?? ""; return "";
			case "GetGData": return games.TryGetValue(id, out string game) ? game : "";
			case "GetGameAccessLevel": return "free";
			default: return "";
		}
	}
}
