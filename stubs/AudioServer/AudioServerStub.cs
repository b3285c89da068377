// Stands in for the TELVONEX Audio Manager Pro server: HTTPS, HTTP Digest (MD5, qop=auth) on
// /api, GET /api/serverInfo and the STOMP notification WebSocket /api/v1.1/notifications
// (CONNECT -> CONNECTED, SUBSCRIBE id/destination, MESSAGE frames with a JSON-RPC payload).
// The server always reports itself unlicensed. POST /stub/notify/{topic} {"action":..,"data":..}
// sends a notification to the subscribers of that topic.
using System.Collections.Concurrent;
using System.Net;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace AudioServer;

public static class AudioServerStub
{
    public const string Realm = "AudioManagerPro";

    public static WebApplication Build(int port, string? pfx, string user, string password)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.ConfigureKestrel(kestrel => kestrel.Listen(IPAddress.Loopback, port, listen =>
        {
            if (pfx is not null)
            {
                listen.UseHttps(X509CertificateLoader.LoadPkcs12FromFile(pfx, password: ""));
            }
        }));
        var app = builder.Build();
        var nonces = new ConcurrentDictionary<string, bool>();
        var subscribers = new ConcurrentDictionary<WebSocket, ConcurrentDictionary<string, string>>();

        app.UseWebSockets();
        app.Use(async (context, next) =>
        {
            if (context.Request.Path.StartsWithSegments("/api") && !IsAuthorized(context.Request, nonces, user, password))
            {
                var nonce = RandomNumberGenerator.GetHexString(32, lowercase: true);
                nonces[nonce] = true;
                context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                context.Response.Headers.WWWAuthenticate = $"Digest realm=\"{Realm}\", qop=\"auth\", algorithm=MD5, nonce=\"{nonce}\", opaque=\"{Realm}\"";
                return;
            }

            await next();
        });

        app.MapGet("/", () => Results.Text("TELVONEX Audio Manager Pro"));
        app.MapGet("/api/serverInfo", () => Results.Json(new
        {
            siteName = "Stub site",
            siteId = "site-stub-1",
            serverName = "audio-stub",
            serverVersion = "5.1.0",
            apiVersions = new[] { "1.1" },
            serverIp = "127.0.0.1",
            serverIps = new[] { "127.0.0.1" },
            serverPort = port,
            locale = "en",
            timeZone = "UTC",
            licensingStatus = false,
            licenseUntil = (DateTime?)null,
            trialActive = false,
        }));
        app.Map("/api/v1.1/notifications", async context =>
        {
            if (!context.WebSockets.IsWebSocketRequest)
            {
                context.Response.StatusCode = StatusCodes.Status400BadRequest;
                return;
            }

            using var socket = await context.WebSockets.AcceptWebSocketAsync();
            var topics = new ConcurrentDictionary<string, string>();
            subscribers[socket] = topics;
            try
            {
                await ServeStompAsync(socket, topics, context.RequestAborted);
            }
            finally
            {
                subscribers.TryRemove(socket, out _);
            }
        });
        app.MapPost("/stub/notify/{topic}", async (string topic, JsonObject body) =>
        {
            var payload = new JsonObject
            {
                ["jsonrpc"] = "2.0",
                ["method"] = "notify",
                ["params"] = new JsonArray(new JsonObject { ["topic"] = topic, ["action"] = body["action"]?.DeepClone(), ["data"] = body["data"]?.DeepClone() }),
            };
            var sent = 0;
            foreach (var (socket, socketTopics) in subscribers)
            {
                if (socketTopics.TryGetValue(topic, out var subscriptionId) && socket.State == WebSocketState.Open)
                {
                    var frame = $"MESSAGE\nsubscription:{subscriptionId}\ndestination:/topic/{topic}\ncontent-type:application/json\n\n{payload.ToJsonString()}\0";
                    await socket.SendAsync(Encoding.UTF8.GetBytes(frame), WebSocketMessageType.Text, true, CancellationToken.None);
                    sent++;
                }
            }

            return Results.Json(new { sent });
        });
        return app;
    }

    private static async Task ServeStompAsync(WebSocket socket, ConcurrentDictionary<string, string> topics, CancellationToken ct)
    {
        var buffer = new byte[8192];
        while (socket.State == WebSocketState.Open)
        {
            var result = await socket.ReceiveAsync(buffer, ct);
            if (result.MessageType == WebSocketMessageType.Close)
            {
                await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "bye", CancellationToken.None);
                return;
            }

            var frame = Encoding.UTF8.GetString(buffer, 0, result.Count).TrimEnd('\0');
            var lines = frame.Split('\n');
            var headers = lines.Skip(1).TakeWhile(line => line.Length > 0).Select(line => line.Split(':', 2)).Where(pair => pair.Length == 2).ToDictionary(pair => pair[0], pair => pair[1]);
            switch (lines[0].Trim())
            {
                case "CONNECT":
                case "STOMP":
                    await socket.SendAsync(Encoding.UTF8.GetBytes("CONNECTED\nversion:1.2\nheart-beat:0,0\n\n\0"), WebSocketMessageType.Text, true, ct);
                    break;
                case "SUBSCRIBE":
                    // The subscription header of a MESSAGE carries the topic, as the component dispatches by it.
                    var destination = headers.GetValueOrDefault("destination", "");
                    var topic = destination.Split('/').Last();
                    topics[topic] = headers.GetValueOrDefault("id", topic);
                    break;
                default:
                    await socket.SendAsync(Encoding.UTF8.GetBytes($"ERROR\nmessage:unsupported frame {lines[0]}\n\n\0"), WebSocketMessageType.Text, true, ct);
                    break;
            }
        }
    }

    private static bool IsAuthorized(HttpRequest request, ConcurrentDictionary<string, bool> nonces, string user, string password)
    {
        var header = request.Headers.Authorization.ToString();
        if (!header.StartsWith("Digest ", StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        var values = ParseParameters(header["Digest ".Length..]);
        if (!values.TryGetValue("nonce", out var nonce) || !nonces.ContainsKey(nonce) || values.GetValueOrDefault("username") != user)
        {
            return false;
        }

        var ha1 = Md5($"{user}:{Realm}:{password}");
        var ha2 = Md5($"{request.Method}:{values.GetValueOrDefault("uri")}");
        var expected = values.TryGetValue("qop", out var qop)
            ? Md5($"{ha1}:{nonce}:{values.GetValueOrDefault("nc")}:{values.GetValueOrDefault("cnonce")}:{qop}:{ha2}")
            : Md5($"{ha1}:{nonce}:{ha2}");
        return expected == values.GetValueOrDefault("response");
    }

    private static Dictionary<string, string> ParseParameters(string text)
    {
        var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var part in SplitOutsideQuotes(text))
        {
            var equals = part.IndexOf('=');
            if (equals > 0)
            {
                result[part[..equals].Trim()] = part[(equals + 1)..].Trim().Trim('"');
            }
        }

        return result;
    }

    private static IEnumerable<string> SplitOutsideQuotes(string text)
    {
        var start = 0;
        var quoted = false;
        for (var i = 0; i < text.Length; i++)
        {
            if (text[i] == '"') quoted = !quoted;
            else if (text[i] == ',' && !quoted)
            {
                yield return text[start..i];
                start = i + 1;
            }
        }

        yield return text[start..];
    }

    private static string Md5(string text) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
}
