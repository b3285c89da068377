/*
 * Bundles the inputs of one motion search: a detection configuration, the recordings to scan and
 * the time interval. All three are set once in the constructor and have no public setters.
 */
using System.Collections.Generic;
using Client.Configuration.Cameras.ScheduledExport.Data;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private
{
    public class MotionSearchParameters
    {
		public MotionSearchParameters(SmartSearchConfiguration smartSearchConfiguration, IEnumerable<RecordingViewModel> recordings, SearchInterval searchInterval)
		{
			SmartSearchConfiguration = smartSearchConfiguration;
			Recordings = recordings;
			SearchInterval = searchInterval;
		}
		public SmartSearchConfiguration SmartSearchConfiguration { get; private set; }
        public IEnumerable<RecordingViewModel> Recordings { get; private set; }
		public SearchInterval SearchInterval { get; private set; }
    }
}
