/*
 * Central static settings for the component, drawn mostly from ACS_* environment variables: ports
 * are a base port plus fixed offsets, local URLs point at the loopback address over HTTPS, the
 * telemetry key is chosen from the runtime environment and product major version, and the external
 * API key comes from the environment or the registry.
 */
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Lannetor.Component.Core.Data.Database.Dto;

namespace Lannetor.Component.Shared;

public static class ComponentConfiguration
{
    public const string AamApiVersion = "v1.1";
    public const string SupportedAamApiVersion = "1.1";
    public const string MinimumAamVersion = "5.0.22";
    public const int ComponentPortOffset = 38;
	
	private const int AcsApiPortOffset = 4;
    private const int NatsServerPortOffset = 44;
    public const string GenerateConfigurationSheetContent = nameof(GenerateConfigurationSheetContent);

    private const string AampcompDevInstrumentationKey = "00000000-0000-0000-0000-000000000001";
    private const string AampcompTestInstrumentationKey = "00000000-0000-0000-0000-000000000002";
    private const string AampcompProdInstrumentationKey = "00000000-0000-0000-0000-000000000003";
    public static DatabaseConnectionSettings DatabaseConnectionSettings = new DatabaseConnectionSettings();

    public static readonly string AcsProductVersion = System.Environment.GetEnvironmentVariable("ACS_PRODUCT_VERSION") ?? "0.0.1-DEV";
    /// <summary>
    /// Computed once at type initialization from the text before the first dot, so the default
    /// "0.0.1-DEV" gives 0. It must stay below AcsProductVersion, since static initializers run in
    /// declaration order.
    /// </summary>
    public static int AcsMajorVersion = int.Parse(AcsProductVersion.Split(".")[0]);

    /// <summary>
    /// Rereads ACS_PORT_NUMBER_BASE on every access. With a base of 5000, the ACS API uses 5004,
    /// the component 5038 and NATS 5044.
    /// </summary>
    public static int AcsBasePort => int.Parse(System.Environment.GetEnvironmentVariable("ACS_PORT_NUMBER_BASE"));
    private static int AcsApiPort => AcsBasePort + AcsApiPortOffset;
    public static int NatsServerPort => AcsBasePort + NatsServerPortOffset;
	public static string AcsApiBaseUrl => $"https://{IPAddress.Loopback}:{AcsApiPort}/Acs/Api/";

  public static int ComponentPort => AcsBasePort + ComponentPortOffset;
	public static string ComponentApiBaseUrl => $"https://{IPAddress.Loopback}:{ComponentPort}";
	public static string ComponentDataPath => System.Environment.GetEnvironmentVariable("ACS_COMPONENT_DATA_PATH");
	public static string ComponentVersion => typeof(ComponentConfiguration).GetTypeInfo().Assembly.GetName().Version?.ToString() ?? "";
    public static string AcsWebServerCertificatePath => System.Environment.GetEnvironmentVariable("ACS_WEB_SERVER_CERTIFICATE_PATH");
    public static string ConfigurationSheetFilePathEnvironmentVariable => System.Environment.GetEnvironmentVariable("ACS_CONFIGURATION_SHEET_CONTENT_FILE_PATH");
    /// <summary>
    /// Exact, case-sensitive match, and an unset variable gives false.
    /// </summary>
    public static bool IsDev => RuntimeEnvironment?.Equals("Dev") ?? false;
    public static string RuntimeEnvironment => System.Environment.GetEnvironmentVariable("RuntimeEnvironment");
    public static string InstrumentationKey
    {
        get
        {
            // Prod maps to the test key while the major version is 0, so the default product
            // version never reports as production. Null or any other value falls to the dev key.
            return RuntimeEnvironment switch
            {
                "Prod" => AcsMajorVersion == 0 ? AampcompTestInstrumentationKey : AampcompProdInstrumentationKey,
                "Test" => AampcompTestInstrumentationKey,
                _ => AampcompDevInstrumentationKey
            };
        }
    }

    /// <summary>
    /// Checks ACS_EXTERNAL_API_KEY first, then on Windows the ExternalApiKey registry value, and
    /// throws ArgumentException when neither yields a key.
    /// </summary>
    public static string GetExternalApiKey()
    {
        // Off Windows there is no registry: the key is handed over in ACS_EXTERNAL_API_KEY.
        var key = System.Environment.GetEnvironmentVariable("ACS_EXTERNAL_API_KEY");
        if (key == null && OperatingSystem.IsWindows())
        {
            using var registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Telvonex Communications\PribeVo Server\Protected\");
            key = registryKey?.GetValue("ExternalApiKey")?.ToString();
        }
        if (key == null) throw new System.ArgumentException("Could not find ACS api key during startup");
        return key;
    }
}
