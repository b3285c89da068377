using System;
using Client.Recording.WorkspaceRecordings.Playback;
using Client.Recording.WorkspaceRecordings.Searcher.Private;
using Client.Recording.WorkspaceRecordings.Timeline;
using WindowsClientApi.Video.Recording;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The recordings workspace: the playback control following the timeline's selection, and the found recordings of
    /// a search read while the search adds more.
    /// </summary>
    public class WorkspaceRecordingsTests
    {
        [Fact]
        public void PlaybackControl_TimelineSelectionChangedBeforeAViewPageIsSet_IsIgnored()
        {
            EventHandler<EventArgs> selectedIndexChanged = null;
            var timeline = Fake<ITimelineControlViewModel>.Create((name, args) =>
            {
                if (name == "add_SelectedIndexChanged")
                {
                    selectedIndexChanged += (EventHandler<EventArgs>)args[0];
                }

                return name == "get_SelectedIndex" ? (object)2 : null;
            });
            var playbackControl = new PlaybackControlViewModel(timeline);
            playbackControl.OnLoaded();

            selectedIndexChanged(timeline, EventArgs.Empty);

            Assert.Null(playbackControl.ViewPageViewModel);
        }

        [Fact]
        public void RecordingSearchResult_FoundRecordingsBeingRead_WhenTheSearchAddsABatch_ReadOnUnharmed()
        {
            var searchResult = new RecordingSearchResult(null);
            searchResult.AddPartialResult(new[] { new RecordingDto(), new RecordingDto() });

            var read = 0;
            foreach (var recording in searchResult.FoundRecordings)
            {
                read++;
                searchResult.AddPartialResult(new[] { new RecordingDto() });
            }

            Assert.Equal(2, read);
            Assert.Equal(4, System.Linq.Enumerable.Count(searchResult.FoundRecordings));
        }
    }
}
