/*
 * Keeps the shared state of the smart search view: the current configuration, the search time
 * window, the timeline position and the loaded recordings. It raises change events when the
 * configuration or the times are set. GetMotionSearchParameters turns this state into a snapshot
 * for one search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using Client.Configuration.Cameras.ScheduledExport.Data;
using Client.Recording.WorkspaceRecordings.SmartSearch.Private;

namespace Client.Recording.WorkspaceRecordings.SmartSearch
{
    [SingleInstance]
    public class SmartSearchViewState
    {
        public event EventHandler<EventArgs> ConfigurationChanged;
		public event EventHandler<EventArgs> SearchTimeChanged;

		private SmartSearchConfiguration configuration;
		private DateTime searchStartTime;
		private DateTime searchEndTime;

	    public SmartSearchViewState()
	    {
	        // An empty handler keeps ConfigurationChanged non-null. SearchTimeChanged has none and
	        // relies on the null check in RaiseEvent.
	        ConfigurationChanged += delegate {};
	    }

	    public SmartSearchConfiguration Configuration
        {
            get { return configuration; }
            set
            {
                configuration = value;
                // Raised on every assignment, even when the same configuration is set again,
                // unlike the time setters below.
                OnConfigurationChanged(EventArgs.Empty);
            }
        }

		public DateTime SearchStartTime
		{
			get { return searchStartTime; }
			set
			{
				if (value != searchStartTime)
				{
					searchStartTime = value;
					OnSearchTimeChanged(EventArgs.Empty);
				}
			}
		}

		public DateTime SearchEndTime
		{
			get { return searchEndTime; }
			set
			{
				if (value != searchEndTime)
				{
					searchEndTime = value;
					OnSearchTimeChanged(EventArgs.Empty);
				}
			}
		}

		public DateTime TimelinePosition { get; set; }
		public IEnumerable<RecordingViewModel> Recordings { get; set; }

		public bool HasRecordingsFrom(int cameraId)
		{
			return Recordings.Any(r => r.Camera.Id == cameraId);
		}

		public RecordingViewModel GetCameraRecordingForTime(int cameraId, DateTime time)
		{
			// Bounds are inclusive, so a time equal to a recording's end still matches. Returns
			// null when no recording covers the time.
			return Recordings.FirstOrDefault(r => r.Camera.Id == cameraId && r.StartTime <= time && r.EndTime >= time);
		}

		public MotionSearchParameters GetMotionSearchParameters()
		{
			var searchStartTime = SearchStartTime;
			var searchEndTime = SearchEndTime;
			// Loaded recordings override the stored window. For example, recordings spanning hours
			// 1 to 3 and 2 to 5 give an interval from hour 1 to hour 5.
			if (Recordings != null && Recordings.Any())
			{
				searchStartTime = Recordings.Min(r => r.StartTime);
				searchEndTime = Recordings.Max(r => r.EndTime);
			}
			var searchInterval = new SearchInterval(searchStartTime, searchEndTime, TimelinePosition);
			// The configuration is cloned, so later edits to the view's configuration do not alter
			// the returned parameters.
			return new MotionSearchParameters((SmartSearchConfiguration)Configuration.Clone(), Recordings, searchInterval);
		}

        protected virtual void OnConfigurationChanged(EventArgs e)
        {
            RaiseEvent(ConfigurationChanged, e);
        }

        protected virtual void OnSearchTimeChanged(EventArgs e)
        {
            RaiseEvent(SearchTimeChanged, e);
        }

        private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            var handlerCopy = handler;
            if (handlerCopy != null)
            {
                handlerCopy(this, e);
            }
        }
    }
}
