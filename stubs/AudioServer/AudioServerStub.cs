// Stands in for the TELVONEX Audio Manager Pro server: HTTPS, HTTP Digest (MD5, qop=auth) on
// /api, GET /api/serverInfo and the STOMP notification WebSocket /api/v1.1/notifications
// (CONNECT -> CONNECTED, SUBSCRIBE id/destination, MESSAGE frames with a JSON-RPC payload).
// The server always reports itself unlicensed. POST /stub/notify/{topic} {"action":..,"data":..}
// sends a notification to the subscribers of that topic.
// The v1.1 routes the component calls keep what they are given, in memory: targets, volume
// controllers and audio files are put in by POST /stub/{targets|volumeControllers|audioFiles}
// (a JSON object with its "id", as the server would list it); GET lists them, PATCH a target sets
// "enabled", PATCH a volume controller sets "volumeOffset" or "muted", offsetVolume adds to the
// offset (422 with messageParams [max, min] outside the controller's limits), toggleMute flips
// "muted". Audio sessions (WS) and one-shot plays of audio files (HTTP) are made by POST, listed and
// deleted; ws/send keeps the audio a session is sent, ws/recv sends it back, ws/sendrecv echoes.
using System.Collections.Concurrent;
using System.Globalization;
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
        var store = new ConcurrentDictionary<string, ConcurrentDictionary<string, JsonObject>>(StringComparer.Ordinal);
        ConcurrentDictionary<string, JsonObject> Collection(string name) => store.GetOrAdd(name, _ => new ConcurrentDictionary<string, JsonObject>());
        var sessionAudio = new ConcurrentDictionary<string, List<byte[]>>();
        var sessionCount = 0;
        IResult List(string name) => Results.Json(Collection(name).Values.Select(item => item.DeepClone()).ToList());
        IResult Found(string name, string id, Action<JsonObject> change)
        {
            if (!Collection(name).TryGetValue(id, out var item))
            {
                return Results.NotFound();
            }

            lock (item)
            {
                change(item);
                return Results.Json(item.DeepClone());
            }
        }

        foreach (var name in new[] { "targets", "volumeControllers", "audioFiles" })
        {
            app.MapPost("/stub/" + name, (JsonObject item) =>
            {
                Collection(name)[item["id"]!.GetValue<string>()] = item;
                return Results.Json(item);
            });
            app.MapGet("/api/v1.1/" + name, () => List(name));
        }

        app.MapGet("/api/v1.1/targets/{id}", (string id) => Found("targets", id, _ => { }));
        app.MapPatch("/api/v1.1/targets/{id}", (string id, JsonObject change) => Found("targets", id, target => target["enabled"] = change["enabled"]!.GetValue<bool>()));
        app.MapPatch("/api/v1.1/volumeControllers/{id}", (string id, JsonObject change) => change.ContainsKey("volumeOffset")
            ? SetVolumeOffset(Collection("volumeControllers"), id, _ => double.Parse(change["volumeOffset"]!.ToString(), CultureInfo.InvariantCulture))
            : Found("volumeControllers", id, controller => controller["muted"] = change["muted"]!.GetValue<bool>()));
        app.MapPost("/api/v1.1/volumeControllers/{id}/offsetVolume", (string id, JsonObject change) =>
            SetVolumeOffset(Collection("volumeControllers"), id, offset => offset + double.Parse(change["volumeOffset"]!.ToString(), CultureInfo.InvariantCulture)));
        app.MapPost("/api/v1.1/volumeControllers/{id}/toggleMute", (string id) => Found("volumeControllers", id, controller => controller["muted"] = !(controller["muted"]?.GetValue<bool>() ?? false)));

        JsonObject NewSession(string type, JsonNode? targets, JsonNode? prio) => new()
        {
            ["id"] = "as_" + Interlocked.Increment(ref sessionCount).ToString(CultureInfo.InvariantCulture),
            ["type"] = type,
            ["targets"] = targets?.DeepClone() ?? new JsonArray(),
            ["prio"] = prio?.DeepClone(),
        };
        app.MapGet("/api/v1.1/audioSessions", () => List("audioSessions"));
        app.MapPost("/api/v1.1/audioSessions", (JsonObject request) =>
        {
            var session = NewSession(request["type"]?.GetValue<string>() ?? "WS", request["targets"], request["prio"]);
            if (request["duplexDevice"] is JsonObject duplexDevice)
            {
                session["duplexDevice"] = duplexDevice.DeepClone();
            }

            Collection("audioSessions")[session["id"]!.GetValue<string>()] = session;
            return Results.Json(session);
        });
        app.MapPost("/api/v1.1/audioSessions/oneshotPlayAudioFiles", (JsonObject request) =>
        {
            var missing = request["fileIds"]?.AsArray().Select(id => id!.GetValue<string>()).Where(id => !Collection("audioFiles").ContainsKey(id)).ToList() ?? [];
            if (missing.Count > 0)
            {
                return Results.Json(new { error = new { message = "unknown audio files", messageParams = missing } }, statusCode: StatusCodes.Status422UnprocessableEntity);
            }

            var session = NewSession("HTTP", request["targets"], request["prio"]);
            session["fileIds"] = request["fileIds"]?.DeepClone();
            session["repeat"] = request["repeat"]?.DeepClone();
            Collection("audioSessions")[session["id"]!.GetValue<string>()] = session;
            return Results.Json(session);
        });
        app.MapDelete("/api/v1.1/audioSessions/{id}", (string id) =>
        {
            sessionAudio.TryRemove(id, out _);
            return Collection("audioSessions").TryRemove(id, out _) ? Results.NoContent() : Results.NotFound();
        });
        app.Map("/api/v1.1/audioSessions/{id}/ws/{mode}", async (HttpContext context, string id, string mode) =>
        {
            if (!context.WebSockets.IsWebSocketRequest || !Collection("audioSessions").ContainsKey(id))
            {
                context.Response.StatusCode = context.WebSockets.IsWebSocketRequest ? StatusCodes.Status404NotFound : StatusCodes.Status400BadRequest;
                return;
            }

            using var socket = await context.WebSockets.AcceptWebSocketAsync();
            var audio = sessionAudio.GetOrAdd(id, _ => []);
            if (mode == "recv")
            {
                byte[][] chunks;
                lock (audio) chunks = audio.ToArray();
                foreach (var chunk in chunks)
                {
                    await socket.SendAsync(chunk, WebSocketMessageType.Binary, true, context.RequestAborted);
                }

                await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "end of session audio", CancellationToken.None);
                return;
            }

            var buffer = new byte[8192];
            while (socket.State == WebSocketState.Open)
            {
                var result = await socket.ReceiveAsync(buffer, context.RequestAborted);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "bye", CancellationToken.None);
                    return;
                }

                var chunk = buffer[..result.Count];
                lock (audio) audio.Add(chunk);
                if (mode == "sendrecv")
                {
                    await socket.SendAsync(chunk, WebSocketMessageType.Binary, result.EndOfMessage, context.RequestAborted);
                }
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

    /// <summary>Sets a volume controller's offset from its current one; outside its limits 422 with messageParams [max, min].</summary>
    private static IResult SetVolumeOffset(ConcurrentDictionary<string, JsonObject> controllers, string id, Func<double, double> offset)
    {
        if (!controllers.TryGetValue(id, out var controller))
        {
            return Results.NotFound();
        }

        lock (controller)
        {
            var max = controller["maxPositiveVolumeOffset"]?.GetValue<double>() ?? double.MaxValue;
            var min = controller["maxNegativeVolumeOffset"]?.GetValue<double>() ?? double.MinValue;
            var value = offset(controller["volumeOffset"]?.GetValue<double>() ?? 0);
            if (value > max || value < min)
            {
                return Results.Json(new { error = new { message = "volume offset out of range", messageParams = new[] { max, min } } }, statusCode: StatusCodes.Status422UnprocessableEntity);
            }

            controller["volumeOffset"] = value;
            return Results.Json(controller.DeepClone());
        }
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
