using System;
using System.IO;
using AcsConfig.ApplicationSettings;
using AcsConfig.RegistryAccess;
using CA.Core;
using CA.Core.ApplicationSettings;
using Xunit;

namespace AcsConfig.Tests
{
    public class AcsConfigTests
    {
        private sealed class ProductInformation : IProductInformation
        {
            public string CompanyName { get; } = "Vanta Systems Test " + Guid.NewGuid().ToString("N");
            public string ProductName => "VANTA Camera Station Pro";
            public string ProductUIName => ProductName;
            public string ProductUIFullName => ProductName;
            public string ProductVersion => "1.0.0";
            public string FileVersion => "1.0.0";
            public string Copyright => "";
            public TelvonexProduct TelvonexProduct => TelvonexProduct.Telvonex1;
            public TelvonexProductType TelvonexProductType => TelvonexProductType.ACS;
        }

        [Fact]
        public void CustomDataPath_MovesTheServerLogs_AndTheDebugLogIsTheServerLog()
        {
            var data = Path.Combine(Path.GetTempPath(), "acs-data-" + Guid.NewGuid().ToString("N"));

            var locations = AcsLocationsSelector.GetAcsLocationsType(new ProductInformation(), data);

            Assert.StartsWith(data, locations.ServerLogsFolderPathCurrentVersion);
            Assert.Equal(locations.ServerLogsFolderPathCurrentVersion, locations.ServerDebugLogFolderPathCurrentVersion);
            Assert.Equal(locations.InstallationLogFolderPathCurrentVersion, locations.InstallationDebugLogFolderPathCurrentVersion);
        }

        [Fact]
        public void ServerSettings_WrittenThroughTheAccessor_AreReadBackByANewOne()
        {
            var product = new ProductInformation();

            new ServerRegistryAccessor(product).SetBackupCount(7);

            Assert.Equal(7, new ServerRegistryAccessor(product, false).GetBackupCount());
        }

        [Fact]
        public void ServiceControlsIncomingPorts_StartAtTheStoredBasePort_ElseAtTheDefault()
        {
            var product = new ProductInformation();
            SettingsService.Init();
            SettingsService.Register<IServerDefaultValues>(new AcsServerDefaultValues(new AcsLocations(product, new DynamicPaths(), Path.GetTempPath())));
            var builder = new Telvonex.DependencyInjection.ContainerBuilder();
            builder.RegisterAllTypesInAssemblies("AcsConfig");
            builder.RegisterAsSingleInstance<IProductInformation>(product);
            // 087's ServerConfiguration takes the ports as Func<bool, IIncomingPortsSettings> and calls it with false.
            var incomingPorts = builder.Build().Resolve<Func<bool, IIncomingPortsSettings>>();

            Assert.Equal(29200, incomingPorts(false).MainHttpPort);

            new ServerRegistryAccessor(product).SetPortNumberBase(30000);
            var ports = incomingPorts(false);
            Assert.Equal(30000, ports.MainHttpPort);
            Assert.Equal(30002, ports.MainHttpPort + ports.MainTcpPortOffset);
            Assert.Equal(30050, ports.MainHttpPort + ports.ComponentInternalPortsOffsetEnd);
        }

        [Fact]
        public void ClientTcpPort_IsTheBasePortPlusTheTcpOffset()
        {
            var defaults = new AcsServerDefaultValues(new AcsLocations(new ProductInformation(), new DynamicPaths(), Path.GetTempPath()));

            Assert.Equal(29202, defaults.DefaultRemotingBasePort + defaults.DefaultRemotingTcpPortOffset);
        }
    }
}
