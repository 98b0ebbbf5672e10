// Stand-in for the game server, OnlineGIO.php (the game's start and end messages, GAction=MarkBegin
// and MarkEnd, and its access-level question, GAction=GetGameAccessLevel). It listens on
// 127.0.0.1 only, answers every request with an empty reply (so a game's access level is never
// "full"), and keeps what it is sent: one line per request, the path and query, appended to a
// file and printed.
//
// dotnet run --project stubs/GameServer -- [port (8040)] [file (GameServer.log)]
// The game reaches it with TA_GAME_SERVER=http://127.0.0.1:8040.
using System;
using System.IO;
using System.Net;

int port = args.Length > 0 ? int.Parse(args[0]) : 8040;
string logFile = args.Length > 1 ? args[1] : "GameServer.log";

HttpListener listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
listener.Start();
Console.WriteLine("game server stand-in on http://127.0.0.1:" + port + "/, keeping requests in " + logFile);

while (true)
{
    HttpListenerContext context = listener.GetContext();
    string line = context.Request.Url.PathAndQuery;
    File.AppendAllText(logFile, line + "\n");
    Console.WriteLine(line);
    context.Response.StatusCode = 200;
    context.Response.Close();
}
