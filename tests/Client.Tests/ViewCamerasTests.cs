using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.TimeLine;
using Client.Common.UI.Customization;
using Client.Views;
using Client.Views.Add.Grid.Private;
using Client.Views.Add.Map.Private.Overview;
using Client.Views.AudioTransmit.Private;
using Client.Views.Data;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Streaming.MediaStreaming;
using Xunit;
using CommonRecordingHelper = Client.Common.UI.Controls.Streaming.Playback.RecordingHelper;
using ViewsRecordingHelper = Client.Views.Cameras.Private.Modules.RecordingHelper;

namespace Client.Tests
{
    /// <summary>
    /// Adding views and camera views: grid cell sizing, the map overview panel, the microphone buffer of audio transmit
    /// and the choice of the recording a camera view plays.
    /// </summary>
    public class ViewCamerasTests
    {
        private static readonly ServerId Server = new ServerId(new Guid("dddddddd-0000-0000-0000-000000000101"));

        [Fact]
        public void GridFindBestSize_PositionTakenByAnotherTile_GivesNoSize()
        {
            var tile = new TileView(new GridLayoutItem(null, 0, 0, 2, 2, 0));
            var children = new List<ViewBase> { tile };

            var size = GridHelper.FindBestSize(children, new GridConfigurationViewModel(GridConfigurationMode.Dynamic, "dynamic"),
                new Point(1, 1), new Size(2, 2));

            Assert.Null(size);
        }

        [Fact]
        public void MapOverview_RecordingIndicatorOptionToggledForASelectedIcon_RaisesThePanelVisibility()
        {
            var item = new MapLayoutItem(null, null, Server) { IconParameters = new IconParameters() };
            var overview = new OverviewItemViewModel(Fake<ICustomizationClientSettings>.Create(), item);
            var raised = new List<string>();
            overview.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            overview.ShowRecordingIndicatorOptions = true;

            Assert.True(overview.ShowRecordingIndicatorsVisible);
            Assert.Contains(nameof(OverviewItemViewModel.ShowRecordingIndicatorsVisible), raised);
        }

        [Fact]
        public async Task AudioBuffer_ReleasedWhileTheReaderIsBusy_NextTakeReturnsAtOnce()
        {
            var buffer = new AudioBuffer();
            buffer.Add(new byte[] { 1, 2 });
            Assert.NotNull(buffer.TakeNext());

            // streaming ends while the reader is still handling the block it took
            buffer.Release();
            var next = Task.Run(() => buffer.TakeNext());

            Assert.Same(next, await Task.WhenAny(next, Task.Delay(TimeSpan.FromSeconds(5))));
            Assert.Null(await next);
        }

        [Fact]
        public void BestRecording_HighRequestedWithAPrimaryAndANewerMediumRecording_GivesThePrimary()
        {
            var camera = new CameraModel(3, 1, Server) { Capabilities = new CameraCapabilities() };
            var pageStart = new DateTime(2026, 1, 1, 10, 0, 0, DateTimeKind.Utc);
            RecordingModel Recording(QualityLevel quality, int fromMinute) => new RecordingModel(camera, "1", quality, null, null,
                pageStart.AddMinutes(fromMinute), pageStart.AddMinutes(fromMinute + 10), pageStart, pageStart.AddHours(2), false);
            var primary = Recording(QualityLevel.None, 0);
            var recordings = new[] { primary, Recording(QualityLevel.Medium, 30) };

            // the camera view's helper and the one the playback streaming controls use
            Assert.Same(primary, ViewsRecordingHelper.GetBestRecording(recordings, QualityLevel.High));
            Assert.Same(primary, CommonRecordingHelper.GetBestRecordingOrDefault(recordings, QualityLevel.High));
        }

        private sealed class TileView : ViewBase
        {
            public TileView(LayoutItem layoutItem) : base(layoutItem, null, Guid.Empty)
            {
            }
        }
    }
}
