using System.IO;
using AcmAdmin.Data;
using CA.Core;
using CA.Core.ApplicationSettings;
using ServiceControl.Data;
using Telvonex.Net;
using Xunit;

namespace AdmAdmin.Tests
{
    /// <summary>
    /// Saving settings runs AdmAdminConsole.exe with these arguments (087's ServiceCommands.SaveAsync takes them
    /// from the configuration 070 registers).
    /// </summary>
    public class ConsoleArgumentsTests
    {
        private static readonly IConsoleCommunication Console = new AcmAdminConfiguration(new ProductInformation()).ConsoleConfiguration;

        [Fact]
        public void Saved_settings_become_the_arguments_of_AdmAdminConsole()
        {
            var backupDir = Path.Combine(Path.GetTempPath(), "Backups");
            var settings = new ServerSettings
            {
                ServerPort = 55754,
                ServerFriendlyName = "Main Server",
                ProxyType = ProxyType.Manual,
                Proxy = "proxy.local",
                ProxyPort = 3128,
                ProxyUsername = "operator",
                ProxyPassword = "secret",
                ProxyBypass = true,
                ProxyExceptions = "*.local;10.*",
                BackupCount = 10,
                BackupDir = backupDir + Path.DirectorySeparatorChar,
                Telemetry = true
            };

            Assert.Equal("AdmAdminConsole.exe", Console.ConsoleName);
            Assert.Equal(
                "--port=55754 --name=\"Main Server\"  --manualproxy --proxyaddress=proxy.local --proxyport=3128 " +
                "--proxyusername=operator --proxypassword=secret --bypassproxy=True  --bypassproxyaddresses=\"*.local;10.*\" " +
                "--backupcount=10 --backupdir=\"" + backupDir + "\" --telemetry=True",
                Console.BuildConsoleParameters(settings, false));
        }

        [Fact]
        public void Each_proxy_type_has_its_own_switch_and_missing_numbers_are_sent_empty()
        {
            var settings = new ServerSettings { ServerPort = 1024, BackupDir = "b", ProxyType = ProxyType.None };
            var none = Console.BuildConsoleParameters(settings, false);
            settings.ProxyType = ProxyType.IE;
            var internetOptions = Console.BuildConsoleParameters(settings, false);

            Assert.Contains(" --disableproxy ", none);
            Assert.Contains(" --internetoptionproxy ", internetOptions);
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
