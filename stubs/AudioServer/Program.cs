// Stands in for the TELVONEX Audio Manager Pro server (another machine's product).
// Usage: AudioServer --port N --pfx server.pfx [--user admin --password secret]
var port = 55443;
string? pfx = null;
string user = "admin", password = "secret";
for (var i = 0; i + 1 < args.Length; i += 2)
{
    switch (args[i])
    {
        case "--port": port = int.Parse(args[i + 1]); break;
        case "--pfx": pfx = args[i + 1]; break;
        case "--user": user = args[i + 1]; break;
        case "--password": password = args[i + 1]; break;
    }
}

var app = AudioServer.AudioServerStub.Build(port, pfx, user, password);
await app.RunAsync();
