// Stands in for the ACS server's External API (https://<server>:<PortNumberBase+4>/Acs/Api/), which is part of the
// server and not to be had here. Only the facades the licence-plate plug-in calls: an event session, a long poll
// that hands out the plate events it was given once, device subscriptions, external data sources and
// AddExternalData, which it records. Every call must carry Basic auth ":<api key>". The server certificate is
// made at start (self-signed, IP 127.0.0.1) and its public part written to a .cer file for the plug-in to pin.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace AcsExternalApi
{
    public sealed class AcsExternalApiServer : IAsyncDisposable
    {
        private readonly ConcurrentQueue<string> pendingEvents = new ConcurrentQueue<string>();
        private readonly ConcurrentDictionary<string, string> dataSources = new ConcurrentDictionary<string, string>();
        private readonly string apiKey;
        private WebApplication app;

        public AcsExternalApiServer(string apiKey)
        {
            this.apiKey = apiKey;
        }

        /// <summary>Bodies of AddExternalData posts, in order.</summary>
        public List<string> ExternalData { get; } = new List<string>();

        public Action<string> Output { get; set; } = Console.WriteLine;

        /// <summary>Queues one device event (as the server's GetEvents returns it) for the next long poll.</summary>
        public void AddEvent(string eventName, object eventData)
        {
            pendingEvents.Enqueue(JsonSerializer.Serialize(new { EventName = eventName, EventJsonData = JsonSerializer.Serialize(eventData) }));
        }

        public async Task StartAsync(int port, string certificatePath)
        {
            var certificate = CreateCertificate();
            File.WriteAllBytes(certificatePath, certificate.Export(X509ContentType.Cert));

            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port, o => o.UseHttps(certificate)));
            app = builder.Build();

            app.Use(async (context, next) =>
            {
                var expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(":" + apiKey));
                if (context.Request.Headers.Authorization.ToString() != expected)
                {
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    return;
                }
                await next();
            });

            app.MapGet("/Acs/Api/EventSubscriptionFacade/GetEventsSession",
                () => Results.Text(JsonSerializer.Serialize(new { sessionId = Guid.NewGuid(), timeoutInMs = 30000 }), "application/json"));
            app.MapGet("/Acs/Api/EventSubscriptionFacade/GetEvents", GetEventsAsync);
            app.MapPost("/Acs/Api/LicensePlateExternalFacade/SubscribeToLicensePlateEvents", async (HttpRequest request) =>
            {
                Output("Subscribe: " + await ReadBodyAsync(request));
                return Results.Text("{}", "application/json");
            });
            app.MapPost("/Acs/Api/ExternalDataSourceFacade/GetExternalDataSourceList", () =>
                Results.Text(JsonSerializer.Serialize(new { externalDataSources = SourceKeys(), containsLastExternalDataSource = true }), "application/json"));
            app.MapPost("/Acs/Api/ExternalDataSourceFacade/AddExternalDataSource", async (HttpRequest request) =>
            {
                var body = await ReadBodyAsync(request);
                using var json = JsonDocument.Parse(body);
                var key = json.RootElement.GetProperty("addExternalDataSourceRequest").GetProperty("key").GetString();
                dataSources[key] = body;
                Output("AddExternalDataSource: " + body);
                return Results.Text("{}", "application/json");
            });
            app.MapPost("/Acs/Api/ExternalDataFacade/AddExternalData", async (HttpRequest request) =>
            {
                var body = await ReadBodyAsync(request);
                lock (ExternalData)
                {
                    ExternalData.Add(body);
                }
                Output("AddExternalData: " + body);
                return Results.Text("{}", "application/json");
            });

            await app.StartAsync();
        }

        private async Task<IResult> GetEventsAsync(int timeoutInMs, CancellationToken ct)
        {
            var events = new List<string>();
            while (pendingEvents.TryDequeue(out var e))
            {
                events.Add(e);
            }
            if (events.Count == 0)
            {
                try
                {
                    await Task.Delay(Math.Min(timeoutInMs, 2000), ct);
                }
                catch (OperationCanceledException)
                {
                }
            }
            return Results.Text("[" + string.Join(",", events) + "]", "application/json");
        }

        private List<object> SourceKeys()
        {
            var keys = new List<object>();
            foreach (var key in dataSources.Keys)
            {
                keys.Add(new { key });
            }
            return keys;
        }

        private static async Task<string> ReadBodyAsync(HttpRequest request)
        {
            using var reader = new StreamReader(request.Body, Encoding.UTF8);
            return await reader.ReadToEndAsync();
        }

        private static X509Certificate2 CreateCertificate()
        {
            using var rsa = RSA.Create(2048);
            var request = new CertificateRequest("CN=127.0.0.1", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var san = new SubjectAlternativeNameBuilder();
            san.AddIpAddress(IPAddress.Loopback);
            request.CertificateExtensions.Add(san.Build());
            using var certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(30));
            return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);
        }

        /// <summary>Ends on Ctrl-C or SIGTERM.</summary>
        public Task WaitForShutdownAsync() => app.WaitForShutdownAsync();

        public async ValueTask DisposeAsync()
        {
            if (app != null)
            {
                await app.StopAsync();
                await app.DisposeAsync();
            }
        }
    }
}
