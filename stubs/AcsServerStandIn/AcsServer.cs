// Stand-in for the ACS server as 082_TelvonexVehicleData calls it: the external API facades
// (https://127.0.0.1:<api port>/Acs/Api/<Facade>/<Method>, Basic credentials ":<external API key>")
// and its device proxy (https://127.0.0.1:<proxy port>/<camera path>, header Acs-Device-Id) in front of
// the licence-plate camera app (CameraApp). Users, cameras and logs are kept in memory.
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace AcsServerStandIn;

public sealed class AcsServer : IAsyncDisposable
{
    private readonly WebApplication app;
    private readonly Guid externalApiKey;

    private AcsServer(WebApplication app, Guid externalApiKey, X509Certificate2 certificate)
    {
        this.app = app;
        this.externalApiKey = externalApiKey;
        Certificate = certificate;
    }

    public X509Certificate2 Certificate { get; }

    /// <summary>Cameras by camera id: name, MAC, device id; each has a camera app behind the proxy.</summary>
    public ConcurrentDictionary<string, (string Name, string Mac, string DeviceId)> Cameras { get; } = new();

    public ConcurrentDictionary<string, CameraApp> CameraApps { get; } = new();

    /// <summary>User token to (user sid, may manage the system, camera ids the user may see).</summary>
    public ConcurrentDictionary<string, (string Sid, bool IsAdministrator, string[] CameraIds)> Users { get; } = new();

    /// <summary>External data sources by source id: (key, owning component id).</summary>
    public ConcurrentDictionary<string, (string Key, string ComponentId)> ExternalDataSources { get; } = new();

    /// <summary>Web pages the components added, by web page id: (key, owning component id).</summary>
    public ConcurrentDictionary<string, (string Key, string ComponentId)> WebPages { get; } = new();

    /// <summary>The server's API and product version, and its display version.</summary>
    public (int Major, int Minor, int ProductMajor, int ProductMinor, string DisplayVersion) Version { get; set; } = (1, 4, 6, 1, "6.1.2412.3");

    /// <summary>The telemetry consent and the anonymous ids the server hands its components.</summary>
    public (bool MayShareAnonymousData, string SessionId, string UserId) TelemetrySettings { get; set; } = (false, Guid.NewGuid().ToString(), Guid.NewGuid().ToString());

    public ConcurrentQueue<string> AuditLog { get; } = new();

    public ConcurrentQueue<string> EventLog { get; } = new();

    /// <summary>
    /// Starts both listeners; the server certificate (self-signed, IP 127.0.0.1) is written as PEM to
    /// certificatePath for the component to pin.
    /// </summary>
    public static async Task<AcsServer> StartAsync(int apiPort, int proxyPort, Guid externalApiKey, string certificatePath)
    {
        var certificate = CreateCertificate();
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(certificatePath))!);
        await File.WriteAllTextAsync(certificatePath, certificate.ExportCertificatePem());

        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.WebHost.ConfigureKestrel(options =>
        {
            options.Listen(IPAddress.Loopback, apiPort, listen => listen.UseHttps(certificate));
            options.Listen(IPAddress.Loopback, proxyPort, listen => listen.UseHttps(certificate));
        });
        var app = builder.Build();
        var server = new AcsServer(app, externalApiKey, certificate);
        app.Use(async (context, next) =>
        {
            if (!server.IsAuthorized(context.Request))
            {
                context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                return;
            }

            await next();
        });
        app.MapPost("/Acs/Api/{facade}/{method}", (HttpContext context, string facade, string method) => server.HandleFacadeAsync(context, facade + "/" + method));
        app.MapGet("/Acs/Api/{facade}/{method}", (HttpContext context, string facade, string method) => server.HandleFacadeAsync(context, facade + "/" + method));
        app.Map("/{**path}", (HttpContext context, string path) => server.HandleProxyAsync(context, path));
        await app.StartAsync();
        return server;
    }

    public void AddCamera(string cameraId, string name, string mac, string deviceId)
    {
        Cameras[cameraId] = (name, mac, deviceId);
        CameraApps.TryAdd(deviceId, new CameraApp());
    }

    public ValueTask DisposeAsync() => app.DisposeAsync();

    private bool IsAuthorized(HttpRequest request)
    {
        var expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(":" + externalApiKey));
        return request.Headers.Authorization.ToString() == expected;
    }

    private async Task<IResult> HandleFacadeAsync(HttpContext context, string facadeMethod)
    {
        var body = await new StreamReader(context.Request.Body).ReadToEndAsync();
        var request = string.IsNullOrEmpty(body) ? new JsonObject() : JsonNode.Parse(body) as JsonObject ?? new JsonObject();
        switch (facadeMethod)
        {
            case "PermissionFacade/GetUserPermissions":
                var token = request["UserToken"]?.GetValue<string>() ?? string.Empty;
                if (!Users.TryGetValue(token, out var user))
                {
                    return Results.NotFound();
                }

                return Results.Json(new
                {
                    UserSid = user.Sid,
                    CameraPermissions = Cameras.Keys.Select(id => new { CameraId = new { Id = id }, HasAccess = user.CameraIds.Contains(id), HasLiveAccess = user.CameraIds.Contains(id) }),
                    CanAccessLiveVideo = true,
                    CanAccessRecordedVideo = user.IsAdministrator,
                    CanManageCameras = user.IsAdministrator,
                    CanManageSystem = user.IsAdministrator,
                }, JsonOptions);
            case "CameraListFacade/GetCameraList":
                return Results.Json(new
                {
                    cameras = Cameras.Select(c => new { c.Value.Name, DeviceSerialNumber = c.Value.Mac, Status = 1, CameraId = new { Id = c.Key }, DeviceId = new { Id = c.Value.DeviceId } })
                }, JsonOptions);
            case "AuditLogFacade/AddAuditEntry":
                AuditLog.Enqueue(request["message"]?.GetValue<string>() ?? string.Empty);
                return Results.Json(new { });
            case "EventLogFacade/AddEventLogEntry":
                EventLog.Enqueue(body);
                return Results.Json(new { });
            case "ExternalDataSourceFacade/GetExternalDataSourceList":
                return Results.Json(new
                {
                    externalDataSources = ExternalDataSources.Select(source => new { key = source.Value.Key, pluginId = source.Value.ComponentId, sourceId = new { id = source.Key } }),
                    containsLastExternalDataSource = true,
                }, JsonOptions);
            case "ExternalDataSourceFacade/RemoveExternalDataSource":
                var sourceId = request["removeExternalDataSourceRequest"]?["sourceId"]?["id"]?.GetValue<string>();
                return sourceId != null && ExternalDataSources.TryRemove(sourceId, out _) ? Results.Json(new { }) : Results.NotFound();
            case "WebPageFacade/GetWebPageList":
                return Results.Json(new { WebPages = WebPages.Select(page => new { WebPageId = new { Id = page.Key }, Key = page.Value.Key }) }, JsonOptions);
            case "WebPageFacade/AddWebPage":
                var page = request["addWebPageRequest"];
                var key = page?["key"]?.GetValue<string>();
                if (string.IsNullOrEmpty(key) || WebPages.Values.Any(existing => existing.Key == key))
                {
                    return Results.BadRequest();
                }

                var webPageId = Guid.NewGuid().ToString();
                WebPages[webPageId] = (key, page?["pluginId"]?.GetValue<string>() ?? string.Empty);
                return Results.Json(new { WebPageId = new { Id = webPageId } }, JsonOptions);
            case "VersionFacade/GetApiVersion":
                return Results.Json(new { Version.Major, Version.Minor, Version.ProductMajor, Version.ProductMinor }, JsonOptions);
            case "SystemFacade/GetSystem":
                return Results.Json(new { Id = Environment.MachineName, Name = "ACS server stand-in", ServerDisplayVersion = Version.DisplayVersion, Hardware = new { ModelName = "Stand-in", Vendor = "None" }, TimeZone = TimeZoneInfo.Local.Id }, JsonOptions);
            case "TelemetryFacade/GetServerTelemetrySettings":
                return Results.Json(new { TelemetrySettings.MayShareAnonymousData, TelemetrySettings.SessionId, TelemetrySettings.UserId, DeploymentEnvironment = "Production" }, JsonOptions);
            default:
                return Results.NotFound();
        }
    }

    private async Task<IResult> HandleProxyAsync(HttpContext context, string path)
    {
        var deviceId = context.Request.Headers["Acs-Device-Id"].ToString();
        if (!CameraApps.TryGetValue(deviceId, out var cameraApp))
        {
            return Results.StatusCode(StatusCodes.Status502BadGateway);
        }

        // The CGIs read url-encoded fields whatever content type the request names.
        var body = await new StreamReader(context.Request.Body).ReadToEndAsync();
        var form = context.Request.Method == "POST" && !body.TrimStart().StartsWith('{')
            ? Microsoft.AspNetCore.WebUtilities.QueryHelpers.ParseQuery(body).ToDictionary(f => f.Key, f => f.Value.ToString())
            : null;
        var (status, contentType, content) = cameraApp.Handle(context.Request.Method, path, form, body);
        return Results.Content(content, contentType, Encoding.UTF8, status);
    }

    private static readonly JsonSerializerOptions JsonOptions = new();

    private static X509Certificate2 CreateCertificate()
    {
        using var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=ACS server stand-in", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var san = new SubjectAlternativeNameBuilder();
        san.AddIpAddress(IPAddress.Loopback);
        request.CertificateExtensions.Add(san.Build());
        using var certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
        return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pkcs12), null);
    }
}
