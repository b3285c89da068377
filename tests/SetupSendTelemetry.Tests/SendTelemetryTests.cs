using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Setup.SendTelemetry;
using Setup.SendTelemetry.Log;
using Setup.SendTelemetry.Wrappers;
using Xunit;

namespace SetupSendTelemetry.Tests
{
    /// <summary>
    /// The sender after a setup: the telemetry data file SaveTelemetryData wrote, the installer's log, and the
    /// outbox the telemetry is written to (TELVONEX_TELEMETRY_DIR), all in a test folder.
    /// </summary>
    [Collection("Environment")]
    public class SendTelemetryTests : IDisposable
    {
        private const string EnglishLog =
            "=== Verbose logging started: 12/13/2026  10:00:00  Build type: SHIP UNICODE 5.00.10011.00 ===\n" +
            "Action start 10:00:01: INSTALL.\n" +
            "Action start 10:00:02: CostInitialize.\n" +
            "Action ended 10:00:02: CostInitialize. Return value 1.\n" +
            "Action start 10:00:03: InitializePostgreSql.\n" +
            "Action ended 10:00:09: InitializePostgreSql. Return value 3.\n" +
            "Action ended 10:00:10: INSTALL. Return value 3.\n" +
            "MSI (c) (A0:B4) [10:00:11:000]: MainEngineThread is returning 1603\n";

        private readonly string root = Path.Combine(Path.GetTempPath(), "SendTelemetryTests-" + Guid.NewGuid().ToString("N"));

        public SendTelemetryTests()
        {
            Directory.CreateDirectory(root);
            Environment.SetEnvironmentVariable("SETUP_TELEMETRY_DATA", Path.Combine(root, "TelemetryData.json"));
            Environment.SetEnvironmentVariable("TELVONEX_TELEMETRY_DIR", Path.Combine(root, "outbox"));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("SETUP_TELEMETRY_DATA", null);
            Environment.SetEnvironmentVariable("TELVONEX_TELEMETRY_DIR", null);
            Directory.Delete(root, true);
        }

        private string WriteSetup(bool telemetryAllowed, string log = EnglishLog)
        {
            var logPath = Path.Combine(root, "msi.log");
            File.WriteAllText(logPath, log, Encoding.UTF8);
            var data = new Setup.CustomActions.Data.TelemetryData(
                new DateTime(2026, 12, 13, 10, 0, 0, DateTimeKind.Utc), new Version(6, 1, 2), new Version(6, 0, 1), "6.1.2 Build 7", "Full", false,
                "en", root, true, true, false, telemetryAllowed, logPath, false, 1033, 1033, "tester", Guid.NewGuid(), "user-1", false, false,
                true, "VANTA Camera Station Pro", 5, 1033, "Installation", "host1");
            File.WriteAllText(Path.Combine(root, "TelemetryData.json"), System.Text.Json.JsonSerializer.Serialize(data));
            return logPath;
        }

        [Fact]
        public async Task Main_SendsTheInstallationEvent_AndAnExceptionPerFailedAction()
        {
            WriteSetup(telemetryAllowed: true);

            await Program.Main(new[] { Path.Combine(root, "send.log"), "6.1.2 Build 7", "2026-12-13T10:05:00Z" });

            var lines = Directory.GetFiles(Path.Combine(root, "outbox")).SelectMany(File.ReadAllLines).ToList();
            // InitializePostgreSql failed, and so did INSTALL, the action it ran in.
            Assert.Equal(3, lines.Count);
            Assert.Contains("\"Name\":\"Installation\"", lines[0]);
            Assert.Contains("\"ExitCode\":\"1603\"", lines[0]);
            Assert.Contains("\"InstallationResult\":\"Aborted\"", lines[0]);
            Assert.Contains("\"TotalElapsedTime\":\"00:05:00\"", lines[0]);
            Assert.Contains("\"Action\":\"InitializePostgreSql\"", lines[1]);
            Assert.Contains("\"Action\":\"INSTALL\"", lines[2]);
        }

        [Fact]
        public async Task Main_WithoutConsent_SendsNothing()
        {
            WriteSetup(telemetryAllowed: false);

            await Program.Main(new[] { Path.Combine(root, "send.log"), "6.1.2", "2026-12-13T10:05:00Z" });

            Assert.False(Directory.Exists(Path.Combine(root, "outbox")));
            Assert.Contains("Reading telemetry data", File.ReadAllText(Path.Combine(root, "send.log")));
        }

        [Fact]
        public void Parser_ReadsFrenchLogs_WithTheirOwnTimeFormat()
        {
            var log = "Début de l'action 10:00:03\u00A0: InitializePostgreSql.\n" +
                      "Fin de l'action 10:00:09\u00A0: InitializePostgreSql. Valeur renvoyée\u00A0: 3.\n";
            var data = ReadBack(WriteSetup(true, log));

            var msiLog = MsiLogDataParser.ParserMsiLog("6.1.2", data, new FileLogger(Path.Combine(root, "send.log")), path => new StreamReaderWrapper(path));

            var error = Assert.Single(msiLog.Errors);
            Assert.Equal("InitializePostgreSql", error.Action);
            Assert.Equal(TimeSpan.FromSeconds(6), error.StopDateTime - error.StartDateTime);
            Assert.Equal(-1, msiLog.ExitCode);
        }

        private Setup.CustomActions.Data.TelemetryData ReadBack(string logPath) =>
            System.Text.Json.JsonSerializer.Deserialize<Setup.CustomActions.Data.TelemetryData>(File.ReadAllText(Path.Combine(root, "TelemetryData.json")));
    }
}
