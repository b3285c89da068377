// Stands in for the ACS server (another machine's product) as the audio component uses it:
// - HTTPS external API on 127.0.0.1:<base>+4 under /Acs/Api/, Basic authentication ":" + API key;
//   the facades keep what they are sent (web pages, actions, permissions, alarm/audit/event log)
//   and answer with it, the event subscription long-polls events queued by POST /stub/events.
// - NATS at 127.0.0.1:<base>+44 (TLS, client certificate): the component database user and
//   databases (real PostgreSQL), trigger groups/triggers/instances and the audio manager targets
//   of the streaming profiles. POST /stub/instances adds a trigger instance and publishes it.
// Options: --base-port N --certs DIR --api-key K --pg "Host=..;Port=..;Username=..;Password=.."
using System.Collections.Concurrent;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json.Nodes;
using AcsServer;
using Microsoft.Extensions.Logging.Abstractions;
using Telvonex.Acs.ServiceApi.AsyncApi.Client;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.InstanceChanged.V1;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.InstanceChanged.V1.Models;

var options = StubOptions.Parse(args);
var builder = WebApplication.CreateBuilder(args);
builder.WebHost.ConfigureKestrel(kestrel => kestrel.Listen(System.Net.IPAddress.Loopback, options.BasePort + 4,
    listen => listen.UseHttps(X509CertificateLoader.LoadPkcs12FromFile(Path.Combine(options.Certs, "server.pfx"), password: ""))));
var app = builder.Build();
var log = app.Logger;

var store = new AcsState();
var clientFactory = new ClientFactory(new ClientCertificateSettings(options), NullLoggerFactory.Instance);
await using var owner = clientFactory.CreateOwnerClient("acs_server", "AcsServer");
var subscriptions = await NatsHandlers.SubscribeAllAsync(owner, store, options, log);

app.Use(async (context, next) =>
{
    if (context.Request.Path.StartsWithSegments("/Acs/Api"))
    {
        var expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(":" + options.ApiKey));
        if (context.Request.Headers.Authorization.ToString() != expected)
        {
            context.Response.StatusCode = StatusCodes.Status401Unauthorized;
            return;
        }
    }

    await next();
});

app.MapMethods("/Acs/Api/{facade}/{method}", ["GET", "POST"], async (string facade, string method, HttpRequest request) =>
{
    JsonNode? body = request.ContentLength > 0 || request.Headers.TransferEncoding.Count > 0 ? await JsonNode.ParseAsync(request.Body) : null;
    log.LogInformation("ACS API {Facade}/{Method} {Body}", facade, method, body?.ToJsonString());
    return await ApiFacades.HandleAsync(store, options, facade, method, body);
});

app.MapGet("/stub/log", () => Results.Json(store.LogEntries));
app.MapGet("/stub/targets", () => Results.Json(store.Targets.Values.OrderBy(target => target.TargetId)));
app.MapGet("/stub/fired", () => Results.Json(store.Fired));
app.MapPost("/stub/events", (JsonObject evt) =>
{
    store.Events.Enqueue(evt);
    return Results.Accepted();
});
app.MapPost("/stub/instances", async (TriggerInstanceV1 instance) =>
{
    store.Instances[instance.InstanceId] = instance;
    await owner.GetPublisher<IInstanceChangedEventsChannelV1, InstanceChangedEventV1>().PublishAsync(new InstanceChangedEventV1 { Instance = instance });
    return Results.Accepted();
});

await app.RunAsync();
foreach (var subscription in subscriptions)
{
    await subscription.DisposeAsync();
}
