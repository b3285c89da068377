/*
 * Carries one unit of image motion search work: its order number, the time to start searching
 * from, the recordings to scan and the progress sink to report to. All values are fixed in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Telvonex.Core.Threading;
using Client.Configuration.Cameras.ScheduledExport.Data;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private.Video
{
    public class ImageMotionSearchJob
    {
        public ImageMotionSearchJob(long jobIndex, DateTime startPosition, IEnumerable<RecordingViewModel> recordings, Telvonex.Core.Threading.IProgress<int> progress)
        {
            JobIndex = jobIndex;
            StartPosition = startPosition;
            this.Recordings = recordings;
            this.Progress = progress;
        }

        /// <summary>
        /// Order key used by IntervalAggregator to release trigger times in job order; the splitter
        /// numbers jobs 0, 1, 2 and so on.
        /// </summary>
        public long JobIndex { get; private set; }

        public DateTime StartPosition { get; private set; }

        public IEnumerable<RecordingViewModel> Recordings { get; private set; }

        public Telvonex.Core.Threading.IProgress<int> Progress { get; private set; }
    }
}
