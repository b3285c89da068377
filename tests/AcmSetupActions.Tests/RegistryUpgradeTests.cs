using System.Collections.Generic;
using System.Linq;
using CA.Core.RegistryUpgrade;
using CA.Core.RegistryUpgrade.Scripts;
using CA.Core.Threading;
using Telvonex.DependencyInjection;
using Xunit;

namespace AcmSetupActions.Tests
{
    /// <summary>
    /// InstallOrUpgradeServerRegistry's container (CA.Core and AdmConfig by name): the server scripts it finds run
    /// one after the other from version 1 up to the version the registry is upgraded to.
    /// </summary>
    public class RegistryUpgradeTests
    {
        [Fact]
        public void ServerScripts_ChainFromVersion1_ToTheTargetVersion()
        {
            var builder = new ContainerBuilder();
            builder.ExcludedTypes(typeof(IStoppablePartialResult<>));
            builder.RegisterAllTypesInAssemblies("CA.Core", "AdmConfig");

            using (var container = builder.Build())
            {
                Assert.NotNull(container.Resolve<IRegistryUpgradeService>());
                var target = container.Resolve<IRegistryVersionNumbers>().ServerVersion;
                var scripts = container.Resolve<IEnumerable<IServerRegistryUpgradeScript>>().ToList();

                var version = 1;
                while (version < target)
                {
                    var script = Assert.Single(scripts, s => s.FromVersion == version);
                    Assert.True(script.ToVersion > version);
                    version = script.ToVersion;
                }

                Assert.Equal(target, version);
                Assert.Equal(target, scripts.Max(s => s.ToVersion));
            }
        }
    }
}
