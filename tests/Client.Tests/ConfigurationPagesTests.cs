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
using Client.Configuration.ConnectedServices.CloudManagement.Private;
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
using WindowsClientApi.Common.LogHandling;
using WindowsClientApi.Common.LogHandling.Dtos;
using WindowsClientApi.Services.Cloud.Settings;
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

        [Fact]
        public void Menu_ListsOnePtzConfigurationPage()
        {
            // the pages can't be made under Mono (their services name WPF types), so NavigationId is read from instances no
            // constructor ran on
            var ptzPages = ClientClasses<IStandardConfigurationItem>("Client.Configuration")
                .Where(t => ((IConfigurationItem)FormatterServices.GetUninitializedObject(t)).NavigationId == ConfigureItemId.PtzPresets);

            Assert.Equal(typeof(Client.Configuration.Cameras.PtzSettings.PtzConfigurationViewModel), Assert.Single(ptzPages));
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

        // ---- cloud management: automatic licensing and inventory sync check boxes ----

        [Fact]
        public void CloudManagement_AutomaticLicensingOff_ForcesOffline_AndInventorySyncSendsItsNewState()
        {
            var forcedOffline = new TaskCompletionSource<bool>();
            var inventorySync = new TaskCompletionSource<bool>();
            var audited = new List<DetailedLogType>();
            var licensing = Fake<ILicenseConnectivityFacade>.Create((name, args) => name == "ToggleForceOfflineAsync" ? Task.FromResult(forcedOffline.TrySetResult((bool)args[1])) : null);
            var settings = Fake<IInventorySyncSettingsFacade>.Create((name, args) => name == "SetIsEnabledAsync" ? Task.FromResult(inventorySync.TrySetResult(((InventorySyncEnabledSettingsDto)args[1]).InventorySyncEnabled)) : null);
            var logs = Fake<ILogFacade>.Create((name, args) =>
            {
                audited.AddRange(((IList<AddLogObjectDto>)args[1]).Select(entry => entry.DetailedLogType));
                return null;
            });
            var cloud = new CloudInformationControlViewModel(Fake<Client.ComponentDialog.IComponentDialogService>.Create(),
                Fake<Client.Common.SiteRegistration.ISiteRegistrationService>.Create(), Fake<Client.Common.Cache.ComponentWebPages.IWebPageCacheService>.Create(),
                new Client.Common.LicenseHandlingNew.Private.ConnectivityStatusService(licensing, Fake<IEventMessenger>.Create()),
                new Client.Common.InventorySync.Private.InventorySyncSettingsService(settings),
                new Client.Common.AuditLogging.Private.AuditLogService(logs, Fake<IServerInformationService>.Create()));

            cloud.IsLicenseManagementConnected = false; // the check boxes' TwoWay bindings, before their commands run
            cloud.ForceOfflineCommand.Execute(null);
            cloud.IsInventorySyncEnabled = true;
            cloud.ToggleInventorySyncCommand.Execute(null);

            // both commands send from the thread pool
            Assert.True(forcedOffline.Task.Wait(TimeSpan.FromSeconds(10)) && forcedOffline.Task.Result);
            Assert.True(inventorySync.Task.Wait(TimeSpan.FromSeconds(10)) && inventorySync.Task.Result);
            Assert.Equal(new[] { "LicenseAutomaticLicensingDisabled", "InventorySyncSettingEnabled" }, audited.Select(type => type.ToString()));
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
