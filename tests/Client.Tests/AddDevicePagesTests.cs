using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Client.Common.UI.Controls.CustomToolTip;
using Client.Common.UI.Controls.CustomToolTip.Private;
using Client.Common.UI.Wizard;
using Client.Configuration.Devices.AddEditDevices.Wizard;
using Client.Configuration.Devices.AddEditDevices.Wizard.DeviceInstall;
using Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch;
using Client.Configuration.Devices.AddEditDevices.Wizard.ReadyToInstall;
using Client.Configuration.Devices.AddEditDevices.Wizard.SelectIPRange;
using Client.Configuration.Tab;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using Xunit;
using AcmWizardState = Client.Configuration.Discovery.Private.AddDevices.Wizard.WizardState;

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

        [Fact]
        public void TheAddDevicesWizard_TakesItsOwnSetPasswordPage_AsTheContainerHandsIt()
        {
            // both set-password pages registered as the scan of "Client" registers them, in Client.dll's type order (Mono
            // can't scan all of it); the page is the one the container hands for the service DeviceWizardDialogViewModel's
            // constructor names (its IViewService left null: Mono can't make one), and the wizard is made over it as
            // DeviceSearchCommand's Func makes it, its other pages and services standing in
            var builder = new Telvonex.DependencyInjection.ContainerBuilder();
            builder.Register<Client.Configuration.Devices.AddEditDevices.Wizard.SetPassword.SetPasswordControlViewModel>();
            builder.Register<Client.Configuration.Cameras.SetupWizard.Private.SetPasswordControlViewModel>();
            var wizard = typeof(DeviceWizardDialogViewModel).GetConstructors().Single();
            var service = wizard.GetParameters().Single(p => p.Name == "setPasswordViewModel").ParameterType;
            var page = ((Delegate)builder.Build().Resolve(typeof(Func<,>).MakeGenericType(typeof(IViewService), service))).DynamicInvoke(new object[] { null });
            IWizardPage<WizardState>[] pages = null;
            var provider = Fake<IWizardControlViewModelProvider<WizardState>>.Create((name, args) =>
            {
                pages = ((IEnumerable<IWizardPage<WizardState>>)args[1]).ToArray();
                return null;
            });

            wizard.Invoke(new object[] { Fake<IServerInformationService>.Create(), provider, Fake<IIPRangeControlViewModel>.Create(),
                Fake<IDeviceSearchControlViewModel>.Create(), page, Fake<IReadyToInstallControlViewModel>.Create(),
                Fake<IDeviceInstallControlViewModel>.Create(), new DeviceWizardDialogParameters(ServerId.Empty, false) });

            Assert.IsType<Client.Configuration.Devices.AddEditDevices.Wizard.SetPassword.SetPasswordControlViewModel>(pages[2]);
        }

        [Fact]
        public async Task TheAcmAddDevicesWizard_AfterInstallingCameras_ItsMethodPagesButtonReadsNext()
        {
            // the default start's ACM configuration -> Add devices page -> Add: the wizard as AddDeviceViewModel's Func makes it,
            // its pages as the container's scan registers them (the others answered by stand-ins: the install page moves on,
            // the rest skip themselves); AddWizardView's Next button reads CurrentWizardPage.NextButtonText, as a binding does
            var builder = new Telvonex.DependencyInjection.ContainerBuilder();
            builder.Register<Client.Configuration.Discovery.Private.AddDevices.Wizard.AddWizardViewModel>();
            builder.Register<Client.Configuration.Discovery.Private.AddDevices.Wizard.Method.MethodViewModel>();
            builder.Register<Client.Common.UI.Wizard.Private.WizardControlViewModelProvider<AcmWizardState>>();
            foreach (var page in typeof(Client.Configuration.Discovery.Private.AddDevices.Wizard.AddWizardViewModel).GetConstructors().Single().GetParameters()
                .Select(p => p.ParameterType).Where(t => t.Name != "IMethodViewModel" && typeof(IWizardPage<AcmWizardState>).IsAssignableFrom(t)))
            {
                typeof(AddDevicePagesTests).GetMethod(nameof(StandInPage), BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(page)
                    .Invoke(null, new object[] { builder, page.Name == "IInstallViewModel" });
            }
            builder.RegisterProvider(() => Fake<IServerInformationService>.Create());
            builder.RegisterProvider(() => Fake<Telvonex.UI.UIDispatcher.IDispatcherService>.Create());
            var state = new AcmWizardState(null, ServerId.Empty);
            var provider = typeof(Client.Configuration.Discovery.Private.AddDeviceViewModel).GetConstructors().Single().GetParameters()
                .Single(p => p.Name == "addWizardProvider").ParameterType;
            var dialog = ((Func<AcmWizardState, Client.Configuration.Discovery.Private.AddDevices.Wizard.IAddWizardViewModel>)builder.Build().Resolve(provider))(state);
            var wizard = ((Client.Configuration.Discovery.Private.AddDevices.Wizard.AddWizardViewModel)dialog).WizardControlViewModel;
            var shown = new List<object>();
            ((System.ComponentModel.INotifyPropertyChanged)wizard).PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "CurrentWizardPage")
                    shown.Add(wizard.CurrentWizardPage.NextButtonText);
            };

            // the install has added a camera; Next
            state.Result.CamerasSuccessfullyAdded.Add(new WindowsClientApi.Video.CameraInstallation.AddCameraResultDto("10.0.0.1", "Camera", null, null, default));
            await ((IAsyncCommand)wizard.NextCommand).ExecuteAsync(null);

            Assert.IsType<Client.Configuration.Discovery.Private.AddDevices.Wizard.Method.MethodViewModel>(wizard.CurrentWizardPage);
            Assert.Equal(WizardNextButtonText.Next, shown.Last());
        }

        // A page of the wizard that the test passes by: it skips itself, or (the install page) lets Next move on.
        private static void StandInPage<T>(Telvonex.DependencyInjection.ContainerBuilder builder, bool movesOn)
        {
            T page = default;
            page = Fake<T>.Create((name, args) => name == "Equals" ? ReferenceEquals(page, args[0]) : name == "get_IsSkipped" ? !movesOn
                : name == "get_CanNavigateToNext" ? true : name == "OnNavigatingToNextAsync" ? Task.FromResult(true) : (object)null);
            builder.RegisterProvider(() => page);
        }
    }
}
