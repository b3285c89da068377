using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CA.Core.FeatureToggling;
using Client.Application.Workspace;
using Client.Common.Cache.Permission;
using Client.Configuration.Tab;
using Client.Configuration.Tab.Private;
using Client.Configuration.Workspace;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Configuration.Schedules;
using Client.Configuration.Schedules.Models;
using Client.Configuration.Schedules.Private;
using Client.Configuration.Storage.Management.Data;
using Client.Configuration.Storage.Management.UI;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using Client.Tabs;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Actions;
using WindowsClientApi.Services.RuleHandling.Triggers;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Services.StorageManagement;
using Xunit;
using RuleConverter = Client.Configuration.Rules.RuleHandling.Data.DtoModelConverter;

namespace Client.Tests
{
    public class ConfigurationTests
    {
        private static TimeRangeModel Range(int startHour, int endHour)
        {
            return new TimeRangeModel { StartTime = TimeSpan.FromHours(startHour), EndTime = TimeSpan.FromHours(endHour) };
        }

        [Fact]
        public void DatePickerRefusesADateRangeTheScheduleAlreadyHasAndDragsTheEndAlong()
        {
            var existing = new DayTimeSlotModel { StartDate = new DateTime(2026, 12, 24), EndDate = new DateTime(2026, 12, 26) };
            var slots = new ConcurrentObservableCollection<TimeSlotModel>(new TimeSlotModel[] { existing });
            var dialog = new DatePickerDialogViewModel("Edit", new DayTimeSlotModel { StartDate = new DateTime(2026, 12, 24, 8, 0, 0), EndDate = new DateTime(2026, 12, 26, 17, 0, 0) }, slots);

            Assert.False(dialog.OkCommand.CanExecute(null));

            dialog.StartDate = new DateTime(2026, 12, 28);

            Assert.Equal(new DateTime(2026, 12, 28), dialog.EndDate);
            Assert.True(dialog.OkCommand.CanExecute(null));
        }

        [Fact]
        public void ATimelineRowCopiesItsRangesAndPastesClonesIntoAnotherRow()
        {
            var monday = new WeekTimeSlotModel { DayOfWeek = DayOfWeek.Monday };
            monday.TimeRanges.Add(Range(8, 10));
            var tuesday = new WeekTimeSlotModel { DayOfWeek = DayOfWeek.Tuesday };
            var mondayRow = new Client.Configuration.Schedules.UI.ScheduleDetails.Timeline.TimeSlotViewModel(null, null, null, null, monday, null);
            var tuesdayRow = new Client.Configuration.Schedules.UI.ScheduleDetails.Timeline.TimeSlotViewModel(null, null, null, null, tuesday, null);

            mondayRow.CopyTimeRangesMenuCommand.Execute(null);
            tuesdayRow.PasteTimeRangesMenuCommand.Execute(null);

            Assert.Equal(TimeSpan.FromHours(8), tuesday.TimeRanges.Single().StartTime);
            Assert.NotSame(monday.TimeRanges.Single(), tuesday.TimeRanges.Single());
            Assert.NotEmpty(tuesdayRow.AllTimelineCells);
        }

        [Fact]
        public void AddingTimeRangesMergesOverlappingAndTouchingOnesAndRefusesAnEmptyRange()
        {
            var row = new ConcurrentObservableCollection<TimeRangeModel>(new[] { Range(8, 10), Range(14, 16) });

            TimeRangeHelper.AddOrMergeTimeRanges(row, new ConcurrentObservableCollection<TimeRangeModel>(new[] { Range(9, 11), Range(11, 12) }));

            Assert.Equal(new[] { "08:00:00-12:00:00", "14:00:00-16:00:00" }, row.OrderBy(r => r.StartTime).Select(r => r.StartTime + "-" + r.EndTime));
            Assert.Throws<ArgumentException>(() => TimeRangeHelper.AddOrMergeTimeRanges(row, new ConcurrentObservableCollection<TimeRangeModel>(new[] { Range(18, 18) })));
        }

        [Fact]
        public void TimelineCountsAPartQuarterAsAWholeCellAndSplitsOnlyWhereCoverageChanges()
        {
            var early = new TimeRangeModel { StartTime = TimeSpan.FromMinutes(60), EndTime = TimeSpan.FromMinutes(80) };
            var late = new TimeRangeModel { StartTime = TimeSpan.FromMinutes(90), EndTime = TimeSpan.FromMinutes(120) };

            var cells = TimeRangeHelper.CreateTimelineCells(TimeRangeHelper.CreateTimeRangeCells(new[] { early, late })).ToList();

            Assert.Equal(new[] { "00:00:00-01:00:00:0", "01:00:00-02:00:00:2", "02:00:00-1.00:00:00:0" }, cells.Select(c => c.StartTime + "-" + c.EndTime + ":" + c.TimeRanges.Count));
        }

        [Fact]
        public void StorageUsageComputesTheLimitAndWarnsWhenMaxUseLeavesTooLittleFree()
        {
            // RaidDegraded has no status text of its own (the client's Resources are not embedded, see the report)
            var storage = new StorageModel(1, 1, new ServerId(Guid.NewGuid())) { DiskStatus = DiskStatus.RaidDegraded, Capacity = 1000, Free = 300, MaxUsePercent = 90, RecordingsSize = 500 };
            var usage = new StorageUsageViewModel { StorageModel = storage };

            Assert.Equal(900UL, usage.RecordingsLimit);
            Assert.Equal(200UL, usage.OtherDataSizeInBytes);
            Assert.True(usage.ShowRecommendedMaxUsePercentInfo);

            usage.MaxUsePercent = 70;

            Assert.Equal(700UL, storage.RecordingsLimit);
            Assert.Equal(700UL, usage.RecordingsLimit);
            Assert.False(usage.ShowRecommendedMaxUsePercentInfo);
        }

        [Fact]
        public async Task ARulesTriggerAndActionGoToTheFacadeAndComeBackFromTheServersAnswer()
        {
            // RuleService.UpdateRulesAsync sends ConvertToRuleDtoList to IRuleFacade.UpdateAndGetRulesAsync and converts the
            // answer back; RuleService itself can't load under Mono (TestHttpNotificationAsync takes a WPF Window).
            var serverId = new ServerId(Guid.NewGuid());
            var rule = new RuleModel(null, null, serverId) { Name = "Night alarm", IsEnabled = true };
            rule.Triggers.Add(new AlwaysActiveTriggerModel(null, null, serverId));
            rule.Actions.Add(new AlarmActionModel(null, null, serverId) { Title = "Intruder" });

            RuleDto sent = Assert.Single(RuleConverter.ConvertToRuleDtoList(new[] { rule }));
            Assert.Equal("Night alarm", sent.Name);
            Assert.IsType<AlwaysActiveTriggerDto>(Assert.Single(sent.Triggers));
            Assert.Equal("Intruder", Assert.IsType<AlarmActionDto>(Assert.Single(sent.Actions)).Title);

            sent.Id = 7;
            var answer = new[] { sent };
            RuleModel saved = Assert.Single(await RuleConverter.ConvertToRuleModelListAndRefreshAsync(answer, answer));

            Assert.Equal(7, saved.Id);
            Assert.IsType<AlwaysActiveTriggerModel>(Assert.Single(saved.Triggers));
            Assert.Equal("Intruder", Assert.IsType<AlarmActionModel>(Assert.Single(saved.Actions)).Title);
            Assert.False(saved.BadConfiguration);
        }

        [Fact]
        public void GoingToAConfigurationPage_InTheWorkspaceStart_SelectsTheConfigurationWorkspaceAndItsPageOfThatName()
        {
            var addDevices = Fake<Client.Configuration.Workspace.IConfigurationItem>.Create((name, args) =>
                name == "get_Order" ? ConfigureItemSortOrder.DeviceDiscovery : name == "HasAccess" ? (object)true : null);
            var items = new Telvonex.UI.Mvvm.ConcurrentObservableCollection.ConcurrentObservableCollection<Client.Configuration.Workspace.IConfigurationItem>(new[] { addDevices });
            var selected = new List<object>();
            var configuration = Fake<IConfigurationControlViewModel>.Create((name, args) =>
            {
                if (name == "set_SelectedItem")
                {
                    selected.Add(args[0]);
                }
                return name == "get_ConfigurationItems" ? items : null;
            });
            var workspaces = new List<WorkspaceIdentifier>();
            var openedTabs = 0;
            var service = new ConfigurationPageService(
                Fake<IDispatcherService>.Create((name, args) => { ((Action)args[0])(); return Task.FromResult(0); }),
                Fake<ITabService>.Create(),
                Fake<IOpenTabService>.Create((name, args) => { openedTabs++; return null; }),
                Fake<IUserPermissionsCacheService>.Create((name, args) => name == "get_IsPermissionsFlushed" ? (object)true : null),
                Fake<IDevelopmentFeatures>.Create(),
                Fake<ISelectedWorkspaceService>.Create((name, args) => { workspaces.Add((WorkspaceIdentifier)args[0]); return true; }),
                Fake<IWorkspaceService>.Create((name, args) => name == "get_Workspaces" ? new IWorkspaceControlViewModel[] { configuration } : null));

            service.ShowAddDevicesPage();
            service.GoToConfigurationPage(ConfigureItemId.LicenseManagement);

            // both calls select the configuration workspace; only the add-devices page is in it
            Assert.Equal("Configuration Configuration", string.Join(" ", workspaces));
            Assert.Same(addDevices, Assert.Single(selected));
            Assert.Equal(0, openedTabs);
        }

        [Fact]
        public async Task AStoredRuleWithoutActionComesBackBadlyConfigured()
        {
            var stored = new RuleDto(Guid.NewGuid(), 3, 1) { Name = "No action" };
            stored.Triggers.Add(new AlwaysActiveTriggerDto(4, 1));
            var answer = new[] { stored };

            RuleModel loaded = Assert.Single(await RuleConverter.ConvertToRuleModelListAndRefreshAsync(answer, answer));

            Assert.Single(loaded.Triggers);
            Assert.True(loaded.BadConfiguration);
        }
    }
}
