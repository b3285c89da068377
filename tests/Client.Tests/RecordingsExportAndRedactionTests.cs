using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Permission;
using Client.Common.Cameras.Data;
using Client.Common.MediaStreaming;
using Client.Common.UI.Customization;
using Client.Recordings.Export;
using Client.Recordings.Export.Private;
using Client.Recordings.ExternalData.Private;
using Client.Recordings.ExternalData.Private.Pdf;
using Client.Tabs;
using Client.Views.Tab.Playback.Settings;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common.Jobs;
using WindowsClientApi.Video.Recording;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Recordings: the export job over a server without a media session, the export
    /// timeline's add-events rule before a timeline is attached, and the external data PDF export when the server
    /// fails. (The redaction playback's go-to-position needs a stream controller, whose interface names WPF's
    /// BitmapSource, which Mono can't load; it is followed in code.)
    /// </summary>
    [Collection(DeviceManagementCollection.Name)]
    public class RecordingsExportAndRedactionTests : IDisposable
    {
        private static readonly FieldInfo ResourceManagerField =
            typeof(Client.Properties.Resources).GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static);

        private static readonly ServerId Server = new ServerId(new Guid("eeeeeeee-0000-0000-0000-000000000065"));

        private readonly object previousResources;

        private readonly string folder = Path.Combine(Path.GetTempPath(), "g6-export-" + Guid.NewGuid().ToString("N"));

        public RecordingsExportAndRedactionTests()
        {
            previousResources = ResourceManagerField.GetValue(null);
            ResourceManagerField.SetValue(null, new KeyNameResources());
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            ResourceManagerField.SetValue(null, previousResources);
            Directory.Delete(folder, true);
        }

        // ---- the export job (ExportRecordingTask, as the export tab runs it) ----

        [Fact]
        public async Task ExportJob_ServerWithoutAMediaSession_ReportsTheRecordingAsNotExported()
        {
            var task = ExportTask();
            task.Initialize(null, null, "Gate", false);
            task.AddParameter(Server, new ExportRecordingJobParameterDto { Requests = new List<ExportRequestDto> { Request() } });

            var result = (ExportRecordingClientTaskResultDto)await task.ExecuteAsync();

            var recording = Assert.Single(Assert.Single(result.ExportResults).Results);
            Assert.Equal(ExportResult.ConnectionFailed, recording.ExportResult);
        }

        // ---- the export timeline module: its add-events command is asked before a timeline is attached ----

        [Fact]
        public void ExportTimeline_AddEventsRule_BeforeATimelineIsAttached_IsOffWithoutThrowing()
        {
            var module = new ExportTimelineModule(null, null, null, Fake<IExportTabViewModel>.Create(), Fake<IOpenTabService>.Create(),
                Fake<ICustomizationClientSettings>.Create(), Fake<IRecordingUserSettings>.Create(), Fake<IUserPermissionsCacheService>.Create());

            Assert.False(module.AddEventsToExportListCommand.CanExecute(null));
        }

        // ---- external data: the PDF report when the server fails while the document is built ----

        [Fact]
        public async Task ExternalDataPdfExport_ServerFailsWhileBuildingTheDocument_FailsTheExportAndSavesNothing()
        {
            // System.ServiceModel's CommunicationException, made by name (the test project has no WCF reference)
            var serverGone = (Exception)Activator.CreateInstance(Type.GetType(
                "System.ServiceModel.CommunicationException, System.ServiceModel, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", true), "server gone");
            var saved = false;
            var provider = new ExternalDataExportPdfProvider(
                Fake<IExternalDataPdfService>.Create((name, args) => throw serverGone),
                Fake<IPdfCreatorService>.Create((name, args) =>
                {
                    saved = true;
                    return Task.FromResult(0);
                }));

            var failure = await Assert.ThrowsAnyAsync<Exception>(() => provider.ExportDataAsync(Path.Combine(folder, "report.pdf"), null, null, CancellationToken.None));
            Assert.Same(serverGone, failure);
            Assert.False(saved);
        }

        private ExportRecordingTask ExportTask()
        {
            var settings = Fake<IRecordingUserSettings>.Create((name, args) =>
            {
                switch (name)
                {
                    case "get_ExportToZip": return false;
                    case "get_ExportVideoPath": return folder;
                    default: return null;
                }
            });
            var cameras = Fake<ICameraCacheService>.Create((name, args) =>
                name == "FindCamera" ? new CameraModel(3, 1, Server) { Name = "Gate" } : null);

            return new ExportRecordingTask(null, null, settings, null, Fake<IMediaServerSessionService>.Create(), null, null, null, cameras, new[] { Server });
        }

        private static ExportRequestDto Request()
        {
            var start = new DateTime(2024, 5, 1, 10, 0, 0, DateTimeKind.Utc);
            return new ExportRequestDto((Guid)Server, 3, start, start.AddMinutes(1), null, null, default, null, null, null, null, null, null,
                false, false, null, new VideoRedactionConfigurationDto(false) { BoundingBoxes = new Collection<BoundingBoxDto>() }, 0, MediaContainerFormatDto.Mp4,
                null, null, null, null);
        }
    }
}
