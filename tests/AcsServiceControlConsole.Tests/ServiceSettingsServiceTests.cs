using System.Collections.Generic;
using AcsServiceControlConsole;
using AcsServiceControlConsole.Private;
using CA.Core.ApplicationSettings;
using DatabaseManagement.Configuration;
using DatabaseManagement.Connection.Models;
using Xunit;

namespace AcsServiceControlConsole.Tests
{
    /// <summary>
    /// How the console turns option text into settings: what is accepted, what is written, in which order.
    /// </summary>
    public class ServiceSettingsServiceTests
    {
        private readonly List<string> written = new List<string>();
        private readonly ServiceSettingsService service;

        public ServiceSettingsServiceTests()
        {
            service = new ServiceSettingsService(new RecordingOperations(written), new RecordingPostgreSql(written), new Ports());
        }

        [Fact]
        public void Port_MovesThePostgreSqlPortAlongByItsOffset_BeforeTheServerPortIsStored()
        {
            Assert.True(service.SetPort("29300"));

            Assert.Equal(new[] { "PostgreSqlPort=29305", "PortNumberBase=29300" }, written);
        }

        [Theory]
        [InlineData("port", "29300x")]
        [InlineData("reverseproxyport", "")]
        [InlineData("backupcount", "three")]
        [InlineData("rebootrequired", "yes")]
        [InlineData("isfirewallconfigured", "1")]
        public void TextThatDoesNotParse_IsRejected_AndNothingIsWritten(string option, string value)
        {
            var accepted = option switch
            {
                "port" => service.SetPort(value),
                "reverseproxyport" => service.SetReverseProxyPort(value),
                "backupcount" => service.SetBackupCount(value),
                "rebootrequired" => service.SetRebootRequired(value),
                _ => service.SetIsFirewallConfigured(value),
            };

            Assert.False(accepted);
            Assert.Empty(written);
        }

        [Fact]
        public void BackupCount_DropsTheSign_AndBooleansTakeAnyCase()
        {
            Assert.True(service.SetBackupCount("-3"));
            Assert.True(service.SetIsFirewallConfigured("TRUE"));

            Assert.Equal(new[] { "BackupCount=3", "IsFirewallConfigured=True" }, written);
        }

        private sealed class RecordingOperations(List<string> written) : IOperationsService
        {
            public void SetServerPortNumber(int port) => written.Add("PortNumberBase=" + port);
            public void SetReverseProxyPort(int port) => written.Add("ReverseProxyPort=" + port);
            public void SetReverseProxyPortInternal(int port) => written.Add("ReverseProxyPortInternal=" + port);
            public void SetServerFriendlyName(string serverFriendlyName) => written.Add("serverFriendlyName=" + serverFriendlyName);
            public void SetBackupCount(int backupCount) => written.Add("BackupCount=" + backupCount);
            public void SetBackupDirectory(string backupDirectory) => written.Add("BackupDir=" + backupDirectory);
            public void SetRebootRequired(bool isRebootRequired) => written.Add("RebootRequired=" + isRebootRequired);
            public void SetIsFirewallConfigured(bool permissionToAddFirewallRules) => written.Add("IsFirewallConfigured=" + permissionToAddFirewallRules);
        }

        private sealed class RecordingPostgreSql(List<string> written) : IPostgreSqlInfoService
        {
            public PostgreSqlInfo Get() => null;
            public void AddUser(User user) => written.Add("AddUser");
            public void RemoveUser(User user) => written.Add("RemoveUser");
            public void UpdatePort(int newPort) => written.Add("PostgreSqlPort=" + newPort);
        }

        private sealed class Ports : IIncomingPortsSettings
        {
            public int MainHttpPort => 29204;
            public int MainTcpPortOffset => 1;
            public int PostgreSqlPortOffset => 5;
            public int AcsApiMediaPortOffset => 6;
            public int AcsApiWebServerPortOffset => 7;
            public int WebProxyEndPointPortOffset => 8;
            public int ComponentInternalPortsOffsetEnd => 40;
        }
    }
}
