using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using CA.Core.RegistryAccess;
using CA.Core.Telemetering;
using Client.Common.ClientRegistry;
using Client.Common.UI;
using Client.Configuration.ConnectedServices.ConnectedServicesManagement.Private;
using Client.Configuration.Rules.Scheduling.UI;
using Client.Configuration.Schedules;
using Client.Configuration.Schedules.Models;
using Client.Configuration.Schedules.UI.ScheduleDetails;
using Client.Configuration.Tab;
using Client.Themes;
using Telvonex.DependencyInjection;
using Telvonex.UI.Components;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common.LicensingNew;
using Xunit;
using ScheduleDetailViewModel = Client.Configuration.Schedules.UI.ScheduleDetails.ScheduleDetailViewModel;
using TimeSlotViewModel = Client.Configuration.Schedules.UI.ScheduleDetails.Timeline.TimeSlotViewModel;

namespace Client.Tests
{
    /// <summary>The --NewClientStructure configuration tab: its menu, and what its pages choose or hand the server.</summary>
    public class ConfigurationPagesTests
    {
        private readonly ServerId server = new ServerId(Guid.NewGuid());

        // ---- the menu: ConfigurationTabViewModel lists every IStandardConfigurationItem the container hands it ----

        [Theory]
        [InlineData(typeof(Telvonex.Core.DependencyInjection.AcmOnlyAttribute))] // the ACS starts
        [InlineData(typeof(Telvonex.Core.DependencyInjection.AcsOnlyAttribute))] // the ACM clients
        public void Menu_ListsEachPageOnce_ForAUserWithEveryPermission(Type attributeOfClassesTheStartLeavesOut)
        {
            var permissions = new WindowsClientApi.Common.UserHandling.PrincipalIdentity.TotalUserPermissionsDto();
            foreach (var permission in permissions.GetType().GetProperties().Where(p => p.CanWrite && p.PropertyType == typeof(bool)))
                permission.SetValue(permissions, true);
            // the pages can't be made under Mono (their services name WPF types), so NavigationId and HasAccess (with the
            // default development features) are read from instances no constructor ran on; a page whose access asks a
            // service (the NVR's) counts as listed
            var listedTwice = ClientClasses<IStandardConfigurationItem>("Client.Configuration")
                .Where(t => !t.IsDefined(attributeOfClassesTheStartLeavesOut, false))
                .Where(t => t.GetField("<NavigationId>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance) == null) // set by an initializer (recording method's)
                .Select(t => (IStandardConfigurationItem)FormatterServices.GetUninitializedObject(t))
                .Where(page => { try { return page.HasAccess(permissions); } catch (NullReferenceException) { return true; } })
                .GroupBy(page => page.NavigationId, page => page.GetType().FullName)
                .Where(pages => pages.Count() > 1);

            Assert.Empty(listedTwice);
        }

        // ---- Client -> General: the theme (a ComboBox over ClientCustomizeViewModel.Themes, SelectedValuePath RegistryKey) ----

        [Fact]
        public void Theme_EachChoiceIsListedOnce_AndSelectsAThemeTheSelectorHas()
        {
            // the themes and the switch service registered as the container's scan registers them (Client's type order)
            var builder = new ContainerBuilder();
            foreach (var theme in ClientClasses<IThemeBase>("Client.Themes"))
                typeof(ContainerBuilder).GetMethod(nameof(ContainerBuilder.Register)).MakeGenericMethod(theme).Invoke(builder, null);
            builder.Register<ThemeSwitchService>();
            var selectorThemes = new ObservableCollection<Theme>();
            var selected = default(Theme);
            // ThemeSelectorService refuses a theme not in its Themes ("Theme not in collection"); it can't run under Mono
            builder.RegisterProvider(() => Fake<IThemeSelectorService>.Create((name, args) =>
            {
                if (name == "set_SelectedTheme")
                    selected = (Theme)args[0];
                return name == "get_Themes" ? selectorThemes : null;
            }));
            builder.RegisterProvider(() => Fake<IClientRegistryAccessor>.Create());
            builder.RegisterProvider(() => Fake<IRegistryAccessorFactory>.Create((name, args) => Fake<IRegistryAccessor>.Create()));
            builder.RegisterProvider(() => Fake<ITelemetryConfigurationService>.Create());
            builder.RegisterProvider(() => Fake<IResourceDictionaryProxy>.Create());
            builder.RegisterProvider(() => Fake<Telvonex.Themes.IThemeService>.Create());
            var themes = builder.Build().Resolve<IThemeSwitchService>();
            _ = System.IO.Packaging.PackUriHelper.UriSchemePack; // WPF's registration of pack:// URIs
            themes.InitializeStartTheme("AcsClient"); // as 022's Program.InitTheme

            Assert.Equal(new[] { "System", "Light", "Dark" }, themes.GetThemes().Select(t => t.RegistryKey));
            foreach (var choice in new[] { "Light", "Dark", "System" })
            {
                // the page's choice, through ClientCustomizeViewModel.SelectedTheme (and the next start's InitTheme)
                themes.SetTheme(choice);
                Assert.Contains(selected, selectorThemes);
            }
        }

        // ---- schedules: the detail that the pages' Func<ScheduleDetailViewModelParameters, ScheduleDetailViewModel> builds ----

        [Fact]
        public async Task ScheduleDetail_TakesTheParametersItsFactoryHandsIt_ShowsTheSchedule_LinksAndRemovesOverrides_AndTheEditorTakesOk()
        {
            var week = new ScheduleModel(3, server) { Name = "Office hours", ScheduleType = ScheduleType.Main, TimeSlotType = TimeSlotType.Week };
            SchedulesHelper.AddMissingWeekTimeSlots(week);
            var holidays = new ScheduleModel(9, server) { Name = "Holidays", ScheduleType = ScheduleType.Override, TimeSlotType = TimeSlotType.Day };

            // Autofac's Func<ScheduleDetailViewModelParameters, ScheduleDetailViewModel> calls this constructor; the schedule
            // and view services can't be made under Mono (their interfaces name WPF's Window), and these steps use neither.
            var detail = new ScheduleDetailViewModel(null, null, new ScheduleDetailViewModelParameters(false, true, week, new List<ScheduleModel> { holidays }),
                (slot, owner) => new TimeSlotViewModel(null, null, null, null, slot, owner), null, null, null);

            Assert.Equal("Office hours", detail.ScheduleModel.Name);
            Assert.Equal(7, detail.TimeSlotViewModels.Count);
            Assert.Same(detail, detail.TimeSlotViewModels.First().ScheduleDetailViewModel);

            detail.SelectedOverrideSchedule = Assert.Single(detail.AvailableOverrideSchedules);
            detail.LinkOverrideScheduleCommand.Execute(null);
            var link = Assert.Single(detail.ScheduleModel.Overrides);
            detail.SelectedLinkedOverrides.Add(link); // as the view's list hands over its selection
            Assert.True(detail.EditOverrideScheduleCommand.CanExecute(null));
            detail.RemoveLinkedOverridesCommand.Execute(null);
            Assert.Empty(detail.ScheduleModel.Overrides);

            var editor = new ScheduleEditorDialogViewModel(detail);
            bool? result = null;
            editor.DialogResultCommand = new RelayCommand(value => result = (bool)value);
            await ((IAsyncCommand)editor.OkCommand).ExecuteAsync(null);
            Assert.True(result);
        }

        // ---- Cloud Management: the automatic licensing check box ----

        [Fact]
        public async Task CloudManagement_AutomaticLicensingOff_ForcesOffline()
        {
            var forcedOffline = new TaskCompletionSource<bool>();
            var licensing = Fake<ILicenseConnectivityFacade>.Create((name, args) => name == "ToggleForceOfflineAsync" ? Task.FromResult(forcedOffline.TrySetResult((bool)args[1])) : null);
            var connection = new ConnectionConfigurationControlViewModel(null, null,
                new Client.Common.LicenseHandlingNew.Private.ConnectivityStatusService(licensing, Fake<IEventMessenger>.Create()), null, null, null, null, null, null);

            connection.LicenseManagerToggle = false; // the check box's TwoWay binding, before its command runs
            await ((IAsyncCommand)connection.ToggleLicenseManagerCommand).ExecuteAsync(null);

            Assert.True(forcedOffline.Task.IsCompleted && forcedOffline.Task.Result);
        }

        [Fact]
        public async Task CloudManagement_ServerWithoutSiteRegistration_ShowsOffboarded()
        {
            var selection = Fake<Client.Common.UI.Controls.ServerSelection.IConfigServerSelectionControlViewModel>.Create((name, args) => name == "get_SelectedServerId" ? (object)server : null);
            var page = new Client.Configuration.ConnectedServices.ConnectedServicesManagement.ConnectedServicesManagementViewModel(null,
                () => new ConnectionStatusControlViewModel(), () => new ConnectionConfigurationControlViewModel(null, null, null, null, null, null, null, null, null),
                selection, Fake<IEventMessenger>.Create(), Fake<IServerInformationService>.Create(),
                Fake<Client.Common.LicenseHandlingNew.IConnectivityStatusService>.Create(), Fake<Client.Common.SiteRegistration.ISiteRegistrationService>.Create(),
                Fake<WindowsClientApi.Services.Components.IComponentFacade>.Create(), Fake<WindowsClientApi.Services.Cloud.Onboarding.ICloudOnboardingFacade>.Create((name, args) =>
                    name == "ToggleStatusAsync" ? Task.FromResult(new WindowsClientApi.Services.Cloud.Onboarding.Dtos.OnboardingToggleStatusDto(default, default)) : null));

            await page.OnLoadedAsync(); // the site registration service has no information for the server

            Assert.Equal(RegistrationStatus.Offboarded, page.ConnectionStatusControlViewModel.RegistrationStatus);
        }

        /// <summary>
        /// Client's classes of a namespace that implement T, in the assembly's type order, as the container's scan registers
        /// them (the scan can't run under Mono: other classes name PresentationFramework types, and some can't load).
        /// </summary>
        private static IEnumerable<Type> ClientClasses<T>(string inNamespace)
        {
            Type[] types;
            try
            {
                types = typeof(IStandardConfigurationItem).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }

            return types.Where(t => (t.Namespace ?? "").StartsWith(inNamespace, StringComparison.Ordinal) && Implements<T>(t));
        }

        private static bool Implements<T>(Type type)
        {
            try
            {
                return type.IsClass && !type.IsAbstract && typeof(T).IsAssignableFrom(type);
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }
    }
}
