using System;
using System.Collections.Generic;
using System.Linq;
using Client.Common.UI.Controls.CustomToolTip;
using Client.Common.UI.Controls.CustomToolTip.Private;
using Client.Configuration.Tab;
using Telvonex.Core.DependencyInjection;
using Xunit;

namespace Client.Tests
{
    public class AddDevicePagesTests
    {
        // The row type a discovered-device row hands its tooltip factory (Func<row, tooltip>).
        private static Type RowHandedToToolTip(Type rowViewModel)
        {
            return rowViewModel.GetConstructors().Single().GetParameters()
                .Select(p => p.ParameterType)
                .Single(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Func<,>) && t.GetGenericArguments()[1] == typeof(IPreInstalledCameraToolTipViewModel))
                .GetGenericArguments()[0];
        }

        [Fact]
        public void EachProductHasOneAddDevicesPageWhoseRowsBuildThatProductsToolTip()
        {
            Assert.True(typeof(Client.Discovery.Private.AddDeviceViewModel).IsDefined(typeof(AcsOnlyAttribute), false));
            Assert.True(typeof(Client.Configuration.Discovery.Private.AddDeviceViewModel).IsDefined(typeof(AcmOnlyAttribute), false));
            Assert.True(typeof(AcsPreInstalledCameraToolTipViewModel).IsDefined(typeof(AcsOnlyAttribute), false));
            Assert.True(typeof(AcmPreInstalledCameraToolTipViewModel).IsDefined(typeof(AcmOnlyAttribute), false));

            Assert.Equal(RowHandedToToolTip(typeof(Client.Discovery.Private.DiscoveredDeviceViewModel)),
                typeof(AcsPreInstalledCameraToolTipViewModel).GetConstructors().Single().GetParameters().Single().ParameterType);
            Assert.Equal(RowHandedToToolTip(typeof(Client.Configuration.Discovery.Private.DiscoveredDeviceViewModel)),
                typeof(AcmPreInstalledCameraToolTipViewModel).GetConstructors().Single().GetParameters().Single().ParameterType);
        }

        [Fact]
        public void TheAcsAddDevicesPage_IsListedAmongTheConfigurationTabsPages()
        {
            // registered as the container's scan registers it; the configuration tab (--NewClientStructure) lists every
            // IStandardConfigurationItem the container has, and AcsPostLogOnService's "no cameras: add devices" selects
            // the one whose NavigationId is DeviceDiscovery. (The page itself can't be made under Mono: its server
            // selection's ControlVisibility is a WPF Visibility.)
            var builder = new Telvonex.DependencyInjection.ContainerBuilder();
            builder.Register<Client.Discovery.Private.AddDeviceViewModel>();

            Assert.Single(builder.Build().Resolve<IEnumerable<Lazy<IStandardConfigurationItem>>>());
        }
    }
}
