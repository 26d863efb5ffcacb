// Stands in for the game's HTTP server. Start: dotnet run --project stubs/server -- [--port 8181]
// [--version 1.1.0] [--apk file] [--content text] [--enforced 0|1] [--files dir]; it prints the
// base URL for MELRITRO_SERVER_URL.
string A(string k, string d) { int j = Array.IndexOf(args, "--" + k); return j >= 0 && j + 1 < args.Length ? args[j + 1] : d; }
using var server = MelriTro.Server.GameServer.Start(int.Parse(A("port", "8181")), A("version", "1.1.0"), A("apk", null),
    A("content", ""), int.Parse(A("enforced", "0")), A("files", null));
Console.WriteLine(server.Url);
Thread.Sleep(Timeout.Infinite);
