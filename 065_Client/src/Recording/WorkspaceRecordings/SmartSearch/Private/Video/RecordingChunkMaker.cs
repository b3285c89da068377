/*
 * Cuts a sequence of recordings into chunks of about a fixed length, 20 seconds by default. Longer
 * recordings are split at chunk boundaries, so pieces keep their original order. The chunk
 * sequence is produced lazily, and producing it stops when cancellation is requested.
 * EstimateChunkedSize predicts how many chunks a set of recordings needs.
 */
using Client.Configuration.Cameras.ScheduledExport.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private.Video
{

    public class RecordingChunkMaker
    {
        private readonly TimeSpan desiredChunkSize;

        public RecordingChunkMaker(TimeSpan desiredChunkSize)
        {
            this.desiredChunkSize = desiredChunkSize;
        }

        public RecordingChunkMaker() : this(TimeSpan.FromSeconds(20))
        {
        }

        public int EstimateChunkedSize(IEnumerable<RecordingViewModel> recordings)
        {
            var totalDurationInSeconds = recordings.Sum(r => r.Duration.TotalSeconds);
            // Rounds up so a partial last chunk counts. Example: 50 s and 5 s of recordings with
            // 20 s chunks give ceil(55 / 20) = 3.
            return (int)Math.Ceiling(totalDurationInSeconds / desiredChunkSize.TotalSeconds);
        }

        public IEnumerable<IEnumerable<RecordingViewModel>> Chunk(IEnumerable<RecordingViewModel> recordings, CancellationToken ct)
        {
            // Reversing before stacking makes Pop return recordings in their original order, and a
            // pushed-back remainder comes out next.
            var todo = new Stack<RecordingViewModel>(recordings.Reverse());

            while (!ct.IsCancellationRequested && todo.Any())
            {
                IList<RecordingViewModel> singleChunk = new List<RecordingViewModel>();
                var timeToFill = desiredChunkSize;
                // Example with 20 s chunks and recordings of 50 s and 5 s: the first chunk is 0 to
                // 20 s of the first recording, the second is 20 to 40 s, and the third holds the
                // last 10 s plus the 5 s recording.
                while (!ct.IsCancellationRequested && todo.Any() && timeToFill.TotalMilliseconds > 0)
                {
                    var recording = todo.Pop();
                    RecordingViewModel nextPartRecording;
                    // Only a recording longer than the space left is split. The tail goes back on
                    // the stack for the next chunk, and the head fills the current chunk exactly.
                    if (recording.Duration > timeToFill)
                    {
                        todo.Push(Split(recording, recording.StartTime.Add(timeToFill), recording.EndTime));
                        nextPartRecording = Split(recording, recording.StartTime, recording.StartTime.Add(timeToFill));
                    }
                    else
                    {
                        nextPartRecording = recording;
                    }
                    singleChunk.Add(nextPartRecording);
                    timeToFill -= nextPartRecording.Duration;
                }
                // Also reached when cancellation ends the inner loop, so a partly filled chunk can
                // still be yielded before the outer loop stops.
                yield return singleChunk;
            }
        }

        static RecordingViewModel Split(RecordingViewModel rec, DateTime startTime, DateTime endTime)
        {
            // The piece keeps the same underlying Recording and gets new StartTime and EndTime
            // values from the initializer.
            return new RecordingViewModel(rec.Recording) {StartTime = startTime, EndTime = endTime};
        }
    }
}
