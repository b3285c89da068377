using System.IO;
using AcsServiceControl.Data;
using CA.Core;
using CA.Core.ApplicationSettings;
using ServiceControl.Data;
using Xunit;

namespace AcsServiceControl.Tests
{
    /// <summary>
    /// Saving settings runs AcsServiceControlConsole.exe with these arguments (ServiceCommands.SaveAsync takes them
    /// from the configuration 078 registers).
    /// </summary>
    public class ConsoleArgumentsTests
    {
        private static readonly IConsoleCommunication Console = new AcsServiceControlConfiguration(new ProductInformation()).ConsoleConfiguration;

        [Fact]
        public void Saved_settings_become_the_arguments_of_AcsServiceControlConsole()
        {
            var backupDir = Path.Combine(Path.GetTempPath(), "Backups");
            var settings = new ServerSettings
            {
                ServerPort = 55756,
                ReverseProxyPort = 443,
                ReverseProxyPortInternal = 55766,
                ServerFriendlyName = "Main Server",
                BackupCount = 10,
                BackupDir = backupDir + Path.DirectorySeparatorChar,
                IsFirewallConfigured = true
            };

            Assert.Equal("AcsServiceControlConsole.exe", Console.ConsoleName);
            Assert.Equal(
                "--port=55756 --reverseproxyport=443 --reverseproxyportinternal=55766 --name=\"Main Server\" --backupcount=10 " +
                "--backupdir=\"" + backupDir + "\" --rebootrequired=True --isfirewallconfigured=True ",
                Console.BuildConsoleParameters(settings, true));
        }

        [Fact]
        public void Quotes_and_trailing_backslashes_in_values_stay_inside_their_argument_and_no_count_sends_it_empty()
        {
            var settings = new ServerSettings
            {
                ServerPort = 1024,
                ServerFriendlyName = "Say \"hi\"\\",
                BackupCount = null,
                BackupDir = "a\\\"b"
            };

            var arguments = Console.BuildConsoleParameters(settings, false);

            Assert.Contains(" --name=\"Say \\\"hi\\\"\\\\\" ", arguments);
            Assert.Contains(" --backupcount= ", arguments);
            Assert.Contains(" --backupdir=\"a\\\\\\\"b\" ", arguments);
            Assert.EndsWith("--rebootrequired=False --isfirewallconfigured=False ", arguments);
        }

        private sealed class ProductInformation : IProductInformation
        {
            public string CompanyName => "Vanta Systems";
            public string ProductName => "VANTA Camera Station";
            public string ProductUIName => "VANTA Camera Station Pro";
            public string ProductUIFullName => "VANTA Camera Station Pro";
            public string ProductVersion => "6.0";
            public string FileVersion => "6.0";
            public string Copyright => string.Empty;
            public TelvonexProduct TelvonexProduct => TelvonexProduct.Telvonex1;
            public TelvonexProductType TelvonexProductType => TelvonexProductType.ACAS;
        }
    }
}
