using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CA.Core.Acap;
using Client.Common.UI.Controls.DateTimePicker;
using Client.Common.UI.Wizard;
using Client.Logs.Private.UI;
using Client.Logs.WorkspaceLog;
using Client.Logs.WorkspaceLog.Private;
using Client.Logs.WorkspaceLog.Private.UI;
using Client.Management.Acap.Private.UI;
using Client.Management.Acap.Private.UI.SelectInstallBehavior;
using Client.Management.Certificates.GlobalSettings.Certificate;
using Client.Management.CollectData.Private;
using Client.Management.CollectData.Private.Zip;
using Client.Management.Common.Devices;
using Client.Properties;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common;
using WindowsClientApi.Common.Jobs;
using WindowsClientApi.Common.LogHandling.Dtos;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.Acap;
using WindowsClientApi.DeviceHandling.Certificates;
using WindowsClientApi.DeviceHandling.CollectData;
using WindowsClientApi.DeviceHandling.Devices;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Logs, certificates, collected data and devices: system events shown without their event type, a running log search
    /// cancelled by a switch to live logs, the warning days saved to the server they were edited for, the camera
    /// application wizard asking again for a device added since, an empty data collection leaving no file behind, and
    /// the device list filtering on the port.
    /// </summary>
    public class LogsAndCertificatesTests
    {
        private static readonly ServerId ServerA = new ServerId(new Guid("aaaaaaaa-0000-0000-0000-000000000011"));
        private static readonly ServerId ServerB = new ServerId(new Guid("bbbbbbbb-0000-0000-0000-000000000012"));

        [Fact]
        public void EventLog_SystemEventsWithoutANumericEventType_ShowTheUnknownEventText()
        {
            var opened = new LogModel(ServerA)
            {
                LogType = LogType.SystemEvent,
                LogKeyValuePairs = new[] { new LogKeyValue { Key = LogKey.CameraName, StringValue = "Door" } },
            };
            var closed = new LogModel(ServerA)
            {
                LogType = LogType.SystemEventClosed,
                LogKeyValuePairs = new[] { new LogKeyValue { Key = LogKey.LogEventType, StringValue = "disk" } },
            };

            Assert.Equal(string.Format(CultureInfo.CurrentCulture, Resources.Log_SystemEventTriggerOn, Resources.Log_SystemEvent_Unknown), opened.Description);
            Assert.Equal(string.Format(CultureInfo.CurrentCulture, Resources.Log_SystemEventTriggerOff, Resources.Log_SystemEvent_Unknown), closed.Description);
        }

        [Fact]
        public void LogTab_SwitchedToLiveLogsWhileASearchRuns_CancelsTheSearch()
        {
            var search = new LogSearchViewModel(SearchInterval()) { IsInSearchMode = true };
            var canceled = 0;
            search.SearchCanceled += (s, e) => canceled++;
            search.ToggleSearchCommand.Execute(null);

            search.IsInLiveLogsMode = true;

            Assert.Equal(1, canceled);
        }

        [Fact]
        public void WorkspaceLog_SwitchedToLiveLogsWhileASearchRuns_CancelsTheSearch()
        {
            var searchToken = CancellationToken.None;
            var logs = Fake<ILogWorkspaceService>.Create((name, args) =>
            {
                if (name != "SearchAsync")
                    return null;
                searchToken = (CancellationToken)args[1];
                return Task.Delay(Timeout.Infinite, searchToken);
            });
            var search = new LogSearchControlViewModel(logs, Fake<IServerSelectionService>.Create(), SearchInterval()) { IsInSearchMode = true };
            search.ToggleSearchCommand.Execute(null);

            search.IsInLiveLogsMode = true;

            Assert.True(searchToken.IsCancellationRequested);
        }

        private static IDateTimeIntervalSelectorViewModel SearchInterval() => Fake<IDateTimeIntervalSelectorViewModel>.Create((name, args) =>
            name == "get_SelectedInterval" ? new DateTimeInterval(DateTime.Today, DateTime.Today.AddDays(1)) : null);

        [Fact]
        public async Task CertificateSettings_WarningDaysEditedThenAnotherServerShownWithinTheSecond_SavesTheEditedDaysToTheFirstServer()
        {
            var saved = new List<Tuple<bool, int>>();
            var facade = Fake<ICertificateFacade>.Create((name, args) =>
            {
                if (name == nameof(ICertificateFacade.GetCertificateSettingsAsync))
                {
                    return Task.FromResult(new CertificateSettingsDto((ServerIdDto)args[0] == ServerA ? 30 : 90));
                }

                if (name == nameof(ICertificateFacade.SetCertificateSettingsAsync))
                {
                    lock (saved)
                    {
                        saved.Add(Tuple.Create((ServerIdDto)args[0] == ServerA, ((CertificateSettingsDto)args[1]).ExpirationWarningDays));
                    }
                }

                return null;
            });
            var page = new CertificateMiscViewModel(facade, null);
            page.OnLoaded();
            await page.UpdateValuesAsync(ServerA, CancellationToken.None);

            page.ExpirationWarningDays = 45;
            page.WarningDaysChangedCommand.Execute(null);
            await page.UpdateValuesAsync(ServerB, CancellationToken.None);

            for (var waited = 0; waited < 50 && saved.Count == 0; waited++)
            {
                await Task.Delay(100);
            }

            Assert.Equal(90, page.ExpirationWarningDays);
            Assert.Equal(Tuple.Create(true, 45), saved.Single());
        }

        [Fact]
        public async Task ApplicationInstall_BackToATypeAfterAddingADeviceWithOnlyAnotherTypesAction_AsksAgain_AndLeavesAnOverwriteOutUntilAllowed()
        {
            var recorded = AcapDevice(1);
            recorded.DeviceInstallActions.Add(new DeviceInstallAction(1, AcapType.Vmd4Application, new Version(2, 1), InstallAction.Install));
            var added = AcapDevice(2);
            added.DeviceInstallActions.Add(new DeviceInstallAction(2, AcapType.Vmd2Application, new Version(1, 0), InstallAction.Install));
            IList<InstallWizardDevice> asked = null;
            var service = Fake<IInstallActionService>.Create((name, args) =>
            {
                asked = (IList<InstallWizardDevice>)args[0];
                return Task.FromResult<IList<DeviceInstallAction>>(new List<DeviceInstallAction>
                {
                    new DeviceInstallAction(1, AcapType.Vmd4Application, new Version(2, 1), InstallAction.Install),
                    new DeviceInstallAction(2, AcapType.Vmd4Application, new Version(2, 1), InstallAction.Overwrite),
                });
            });
            var state = new InstallWizardState(new List<InstallWizardDevice> { recorded, added }) { AcapType = AcapType.Vmd4Application, ApplicationNiceName = "VMD 4" };
            var page = new SelectInstallBehaviorControlViewModel(service);

            await page.ApplyWizardDataToPageAsync(state, WizardDirection.Forward);
            page.AppendToWizardData(state, WizardDirection.Forward);

            Assert.Equal(new[] { 1, 2 }, asked?.Select(device => device.DeviceId.Id));
            Assert.False(page.IsSkipped);
            Assert.Equal(new[] { 1 }, state.DevicesToProceedInstallationOn.Select(device => device.DeviceId.Id));
        }

        [Fact]
        public async Task CollectData_NoResultsCollected_ReportsNoFile_AndLeavesNoneBehind()
        {
            var folder = Path.Combine(Path.GetTempPath(), "LogsAndCertificatesTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var parameters = new DialogResult(folder, "collected.zip", ".txt", "/axis-cgi/serverreport.cgi", false, CollectDataMode.Utf8);
                var task = new ImportCollectedDataClientTask(new ZipFileService(), parameters, new[] { ServerA });
                task.AddParameter(ServerA, new CollectDeviceDataJobParameterDto { ResultData = new List<CollectDataResultDto>() });

                var result = (ImportCollectedDataClientTaskResultDto)await task.ExecuteAsync();

                Assert.Null(result.Path);
                Assert.False(File.Exists(Path.Combine(folder, "collected.zip")));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void DeviceList_FilterOnTheHttpPort_FindsTheDevice()
        {
            var device = new DeviceModel(8, 1, ServerA) { DeviceConnection = new DeviceConnection { HttpPort = 8080 }, Names = new[] { "Lobby" } };

            Assert.Contains(8080.ToString(CultureInfo.CurrentCulture), device.GetFilterableObjects());
        }

        private static InstallWizardDevice AcapDevice(int id)
        {
            return new InstallWizardDevice(new IdDto((Guid)ServerA, id), "10.0.0." + id, "00408C00000" + id, default(DeviceArchitectureDto), true,
                new List<SupportedAcapDto>(), new List<AcapDataDto>());
        }
    }
}
