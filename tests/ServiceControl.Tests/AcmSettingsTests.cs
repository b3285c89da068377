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
using Telvonex.DependencyInjection;
using Xunit;

namespace ServiceControl.Tests
{
    /// <summary>
    /// The ACM server control (070) over 087's dialog: ACM's settings refuse the reverse proxy and firewall values
    /// (045), so the dialog's General tab and its default values leave them out for ACM; the tools tab's database
    /// maintainer looks in the ACM server's folders.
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
        public async Task The_database_maintainer_looks_in_the_acm_servers_database_folder_and_reports_what_it_finds()
        {
            var productInformation = new ProductInformation();
            var builder = new ContainerBuilder();
            // 070's scan without its WPF assemblies (PresentationFramework can't be loaded here).
            builder.RegisterAllTypesInAssemblies("CA.Core", "AdmConfig", "DatabaseMaintenance");
            builder.RegisterAsSingleInstance<IProductInformation>(productInformation);
            var container = builder.Build();
            var locations = container.Resolve<ILocations>();
            var service = new DatabaseMaintenanceService(locations, container.Resolve<IMaintenance>());

            // The folder the ACM server keeps ADM.FDB in; none of the maintainer's ACS database names are there.
            Assert.Equal(Path.GetDirectoryName(new AcmServerDefaultValues(locations).DefaultMainDatabasePath), locations.ServerDatabasesFilePath);
            Assert.Empty(await service.GetMaintenanceInfosAsync());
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
