using System;
using System.Collections.Generic;
using System.Windows;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.Streaming.Private;
using Client.Common.UI.Controls.TimeLine;
using Client.Common.UI.DataVirtualization;
using Client.Views.Settings;
using Client.Views.Tab.Playback.Settings;
using Telvonex.ClientCommunication.Servers;
using Telvonex.MediaEngine.Services.Rendering;
using Telvonex.UI.UIDispatcher;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.VideoSourceHandling.Events;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The video tile's digital zoom and the playback timeline: the zoomed-in notice and the jump back to the end of the
    /// last recording.
    /// </summary>
    public class PtzAndTimelineTests
    {
        private static readonly ServerId Server = new ServerId(new Guid("dddddddd-0000-0000-0000-000000000097"));

        [Fact]
        public void StoredZoom_ZoomInAfterAPan_RaisesZoomedIn()
        {
            var service = new StoredZoomService();
            var surface = (RenderSurfaceId)1;
            var raised = new List<bool>();
            // the hot-key service registers a pan step without a level, then the zoom step
            service.RegisterZoom(surface, new Point(400, 300), new Size(800, 600), null);
            service.ZoomedInChanged += (s, e) => raised.Add(e.IsZoomedIn);

            service.RegisterZoom(surface, new Point(400, 300), new Size(800, 600), 2);

            Assert.Equal(new[] { true }, raised);
        }

        [Fact]
        public void AreaZoom_SquareAreaInAWideViewport_HasTheOriginOfTheViewportShapedAreaAroundIt()
        {
            // in 1600x900 the 400x400 area and the 711x400 area around the same centre both zoom by 900/400 to one view
            Point Live(double halfWidth)
            {
                var zoom = new Views.Cameras.Private.Modules.Live.AreaZoomHelper { StartPoint = new Point(1200 - halfWidth, 100), EndPoint = new Point(1200 + halfWidth, 500) };
                zoom.SetViewPortSize(new Size(1600, 900));
                return zoom.RenderTransformOrigin;
            }
            Point Helpers(double halfWidth)
            {
                var zoom = new Views.Cameras.Private.Modules.Helpers.AreaZoomHelper { StartPoint = new Point(1200 - halfWidth, 100), EndPoint = new Point(1200 + halfWidth, 500) };
                zoom.SetViewPortSize(new Size(1600, 900));
                return zoom.RenderTransformOrigin;
            }

            Assert.Equal(Live(3200 / 9.0).X, Live(200).X, 9);
            Assert.Equal(Live(3200 / 9.0).Y, Live(200).Y, 9);
            Assert.Equal(Helpers(3200 / 9.0).X, Helpers(200).X, 9);
            Assert.Equal(Helpers(3200 / 9.0).Y, Helpers(200).Y, 9);
        }

        [Fact]
        public void GetPreviousRecordingEnd_PageOfFinishedRecordings_GivesTheLatestEnd()
        {
            var camera = new CameraModel(3, 1, Server) { Capabilities = new CameraCapabilities() };
            var pageStart = new DateTime(2026, 1, 1, 10, 0, 0, DateTimeKind.Utc);
            var pageEnd = pageStart.AddHours(2);
            RecordingModel Recording(int fromMinute, int toMinute) => new RecordingModel(camera, "1", default, null, null,
                pageStart.AddMinutes(fromMinute), pageStart.AddMinutes(toMinute), pageStart, pageEnd, false);
            var page = new TimelinePageViewModel(Fake<IRecordingUserSettings>.Create(), Fake<IDispatcherService>.Create(),
                Fake<IRecordedMediaFacade>.Create(), Fake<IRecordedEventFacade>.Create(), Fake<ITimelinePageEventService>.Create(),
                Fake<IServerInformationService>.Create(), Fake<IEventTypeCacheService>.Create(), Fake<IRenderingClientSettings>.Create())
            {
                Rows = new[] { new TimeLineRowModel(Fake<IRecordingUserSettings>.Create(), camera, new List<EventModel>(), new[] { Recording(0, 30), Recording(40, 55) }) },
            };
            var pages = new VirtualizingCollection<TimelinePageViewModel>(Fake<IItemsProvider<TimelinePageViewModel>>.Create());

            Assert.Equal(pageStart.AddMinutes(55), pages.GetPreviousRecordingEnd(page));
        }
    }
}
