using System;
using AcmConfig.RegistryAccess;
using AcmConfig.RegistryUpgrade.Scripts.Server;
using CA.Core.RegistryAccess;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AdmConfig.Tests
{
    /// <summary>
    /// Under Mono's registry emulation (files below /etc/mono/registry). The full server upgrade (024_AcmSetupActions,
    /// versions 1 to 4) is not run here: its step 3 to 4 copies values with RegistryValueKind.Unknown, which Mono's
    /// registry refuses ("unknown value").
    /// </summary>
    public class RegistryTests
    {
        private const string CameraManagementServerPath = @"Software\Telvonex Communications\TELVONEX Camera Management Server";

        [Fact]
        public void ServerUpgradeFromVersion2To3DropsCreateLinkLocalAddressesAndKeepsTheOtherSettings()
        {
            var factory = new RegistryAccessorFactory();
            var friendlyName = "acm-" + Guid.NewGuid().ToString("N");
            var seed = factory.CreateLocal(CameraManagementServerPath);
            seed.Set("serverFriendlyName", friendlyName);
            seed.Set("CreateLinkLocalAddresses", true);

            new ServerVersion2To3(factory).Upgrade();

            var upgraded = factory.CreateLocal(CameraManagementServerPath);
            Assert.Null(upgraded.GetBoolean("CreateLinkLocalAddresses"));
            Assert.Equal(friendlyName, upgraded.GetString("serverFriendlyName"));
            upgraded.DeleteRootKey();
        }

        [Fact]
        public void AZeroProxyPortReadsAsNotSet()
        {
            var accessor = new ServerRegistryAccessor(true);

            accessor.SetProxyPort(0);
            Assert.Null(accessor.GetProxyPort());

            accessor.SetProxyPort(8080);
            Assert.Equal(8080, accessor.GetProxyPort());
        }
    }
}
