/*
 * Turns the search parameters into an ordered list of image search jobs. The recordings are built
 * into one timeline, the chunk maker cuts that timeline into pieces, and each piece becomes a job.
 * Jobs are numbered from 0 in chunk order, and each job takes its own progress from one aggregator
 * over the caller's progress.
 */
using Telvonex.Core.Threading;
using Client.Configuration.Cameras.ScheduledExport.Data;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private.Video
{
    public class ImageMotionSearchSplitter : IImageMotionSearchSplitter
    {
        private readonly RecordingChunkMaker recordingChunkMaker;

        public ImageMotionSearchSplitter(RecordingChunkMaker recordingChunkMaker)
        {
            this.recordingChunkMaker = recordingChunkMaker;
        }

        public IEnumerable<ImageMotionSearchJob> Split(MotionSearchParameters searchParameters, Telvonex.Core.Threading.IProgress<int> totalProgress, CancellationToken ct)
        {
            var progressAggregator = new ProgressAggregator(totalProgress);
            var singleRecordingTimeline = SingleRecordingTimelineBuilder.BuildTimeline(searchParameters.Recordings);
            var chunks = recordingChunkMaker.Chunk(singleRecordingTimeline, ct);

            var jobIndex = 0L;
            // The counter is captured by the lambda, and ToList runs the chunk sequence exactly
            // once. Jobs are therefore numbered 0 to n-1 in chunk order, matching the aggregator's
            // expectation that numbering starts at 0.
            return chunks.Select(chunk => CreateNewJob(searchParameters, chunk, progressAggregator, jobIndex++)).ToList();
        }

        private static ImageMotionSearchJob CreateNewJob(MotionSearchParameters searchParameters, IEnumerable<RecordingViewModel> chunk, ProgressAggregator progressAggregator, long jobIndex)
        {
            // Every job starts at the search interval's start time, not at its chunk's own start.
            return new ImageMotionSearchJob(jobIndex, searchParameters.SearchInterval.StartTime, chunk, progressAggregator.GetProgress());
        }
    }
}
