using System;
using System.IO;
using AcmAdmin.Data;
using AcmConfig.ApplicationSettings;
using AcmConfig.RegistryAccess;
using CA.Core;
using CA.Core.ApplicationSettings;
using ServiceControl.Data;
using Telvonex.Net;
using Xunit;

namespace AdmAdmin.Tests
{
    /// <summary>
    /// Saving settings runs AdmAdminConsole.exe with these arguments (087's ServiceCommands.SaveAsync takes them
    /// from the configuration 070 registers). The dialog has no proxy or telemetry fields: those are sent as the
    /// server registry holds them. The registry is Mono's, in a folder of this test run (MONO_REGISTRY_PATH).
    /// </summary>
    public class ConsoleArgumentsTests
    {
        private static readonly IConsoleCommunication Console;
        private static readonly ServerRegistryAccessor Registry;

        static ConsoleArgumentsTests()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "adm-admin-tests-" + Guid.NewGuid().ToString("N")));
            var productInformation = new ProductInformation();
            Registry = new ServerRegistryAccessor(true);
            SettingsService.Init();
            SettingsService.Register<IServerAdminSettings>(new ServerRegistryAccessor(false));
            SettingsService.Register<IServerDefaultValues>(new AcmServerDefaultValues(new AcmLocations(productInformation)));
            Console = new AcmAdminConfiguration(productInformation).ConsoleConfiguration;
        }

        [Fact]
        public void Saved_settings_and_the_registry_proxy_and_telemetry_become_the_arguments_of_AdmAdminConsole()
        {
            Registry.SetProxyType((int)ProxyType.Manual);
            Registry.SetProxyHost("proxy.local");
            Registry.SetProxyPort(3128);
            Registry.SetProxyUsername("operator");
            Registry.SetProxyPassword("secret");
            Registry.SetProxyBypassLocals(true);
            Registry.SetProxyExceptions("*.local;10.*");
            Registry.SetTelemetry(false);
            var backupDir = Path.Combine(Path.GetTempPath(), "Backups");
            // What the dialog's getter gives: its own fields only.
            var settings = new ServerSettings
            {
                ServerPort = 55754,
                ServerFriendlyName = "Main Server",
                BackupCount = 10,
                BackupDir = backupDir + Path.DirectorySeparatorChar
            };

            Assert.Equal("AdmAdminConsole.exe", Console.ConsoleName);
            Assert.Equal(
                "--port=55754 --name=\"Main Server\"  --manualproxy --proxyaddress=proxy.local --proxyport=3128 " +
                "--proxyusername=operator --proxypassword=secret --bypassproxy=True  --bypassproxyaddresses=\"*.local;10.*\" " +
                "--backupcount=10 --backupdir=\"" + backupDir + "\" --telemetry=False",
                Console.BuildConsoleParameters(settings, false));

            Registry.SetProxyType((int)ProxyType.None);
            Registry.SetProxyPort(0);
            settings.BackupCount = null;
            var none = Console.BuildConsoleParameters(settings, false);

            Assert.Contains(" --disableproxy ", none);
            Assert.Contains(" --proxyport= ", none);
            Assert.Contains(" --backupcount= ", none);
        }

        private sealed class ProductInformation : IProductInformation
        {
            public string CompanyName => "Telvonex Communications";
            public string ProductName => "TELVONEX Device Manager";
            public string ProductUIName => "TELVONEX Device Manager";
            public string ProductUIFullName => "Access Control Manager Server Control";
            public string ProductVersion => "6.0";
            public string FileVersion => "6.0";
            public string Copyright => string.Empty;
            public TelvonexProduct TelvonexProduct => TelvonexProduct.Telvonex1;
            public TelvonexProductType TelvonexProductType => TelvonexProductType.Acm;
        }
    }
}
