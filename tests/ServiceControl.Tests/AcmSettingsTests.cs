using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using AcmConfig.ApplicationSettings;
using AcmConfig.RegistryAccess;
using CA.Core;
using CA.Core.ApplicationSettings;
using DatabaseMaintenance;
using ServiceControl.Data;
using ServiceControl.Database;
using ServiceControl.UI.Commands;
using ServiceControl.UI.General;
using Telvonex.Core.Threading;
using Telvonex.DependencyInjection;
using Xunit;

// One test at a time: run beside the certificate and status tests, Mono's assembly loading crashed the test host now
// and then (seen here).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ServiceControl.Tests
{
    /// <summary>
    /// The ACM server control (070) over 087's dialog: ACM's settings refuse the reverse proxy and firewall values
    /// (045), so the dialog's General tab and its default values leave them out for ACM; the tools tab's database
    /// maintainer is handed the ACM server's database folder.
    /// </summary>
    public class AcmSettingsTests
    {
        [Fact]
        public void Acm_has_no_reverse_proxy_or_firewall_setting_so_its_defaults_and_general_tab_leave_them_out()
        {
            var productInformation = new ProductInformation();
            SettingsService.Init();
            SettingsService.Register<IProductInformation>(productInformation);
            SettingsService.Register<IServerDefaultValues>(new AcmServerDefaultValues(new AcmLocations(productInformation)));
            var general = new GeneralControlViewModel(new ServerRegistryAccessor(false), null);
            ServerSettings defaults = null;

            new DefaultValuesCommand(() => true, settings => defaults = settings).Execute(null);
            general.PopulateValues(defaults);

            Assert.False(general.ShowReverseProxyPortSetting);
            Assert.Equal(0, defaults.ReverseProxyPort);
            Assert.False(defaults.IsFirewallConfigured);
            Assert.Equal("55762", general.ServerHttpPort);
            // With no reverse proxy port to check, the tab is valid and Save can run.
            Assert.True(general.Validate());
        }

        [Fact]
        public async Task The_database_maintainer_is_handed_the_folder_the_acm_server_keeps_its_database_in()
        {
            var productInformation = new ProductInformation();
            var maintainer = new RecordingMaintenance();
            var builder = new ContainerBuilder();
            // 070's scan without its WPF assemblies (PresentationFramework can't be loaded here); of ServiceControl the
            // service the Tools tab's database maintainer runs, and a maintainer that records the folder it is handed.
            builder.RegisterAllTypesInAssemblies("CA.Core", "AdmConfig", "DatabaseMaintenance");
            builder.RegisterAsSingleInstance<IProductInformation>(productInformation);
            builder.Register<DatabaseMaintenanceService>();
            builder.RegisterAsSingleInstance<IMaintenance>(maintainer);
            var container = builder.Build();

            await container.Resolve<IDatabaseMaintenanceService>().GetMaintenanceInfosAsync();

            // The folder the ACM server keeps ADM.FDB in.
            Assert.Equal(Path.GetDirectoryName(new AcmServerDefaultValues(container.Resolve<ILocations>()).DefaultMainDatabasePath), maintainer.DatabasePath);
        }

        private sealed class RecordingMaintenance : IMaintenance
        {
            public string DatabasePath { get; private set; }

            public Task<IReadOnlyList<MaintenanceInfo>> GetMaintenanceInfosAsync(MaintenanceParameters parameters)
            {
                DatabasePath = parameters.DatabasePath;
                return Task.FromResult<IReadOnlyList<MaintenanceInfo>>(new MaintenanceInfo[0]);
            }

            public Task<MaintenanceResult> PerformMaintenanceAsync(MaintenanceInfo maintenanceInfo, IPartialResult<MaintenanceProgress> partialResult)
            {
                throw new System.NotSupportedException();
            }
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
            public TelvonexProduct TelvonexProduct => TelvonexProduct.Acm;
            public TelvonexProductType TelvonexProductType => TelvonexProductType.Acm;
        }
    }
}
