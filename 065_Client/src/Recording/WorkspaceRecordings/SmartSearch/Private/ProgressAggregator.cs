/*
 * Merges several progress reporters into one overall value. Each reporter from GetProgress adds
 * the change since its own last value to a shared running total with Interlocked. The average over
 * the expected reporter count then goes to the wrapped progress.
 */
using System.Threading;
using Telvonex.Core.Contracts;
using Telvonex.Core.Threading;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private
{
    public class ProgressAggregator
    {
        private readonly Telvonex.Core.Threading.IProgress<int> totalProgress;
        private int currentMaxIndex = -1;
        private int expectedProgressCount;
        private long runningTotal;

        public ProgressAggregator(Telvonex.Core.Threading.IProgress<int> totalProgress, int expectedProgressCount)
        {
            Parameter.Requires(expectedProgressCount >= 0);
            this.totalProgress = totalProgress;
            this.expectedProgressCount = expectedProgressCount;
        }

        public ProgressAggregator(Telvonex.Core.Threading.IProgress<int> totalProgress) : this(totalProgress, 0)
        {
        }

        public Telvonex.Core.Threading.IProgress<int> GetProgress()
        {
            var index = Interlocked.Increment(ref currentMaxIndex);
            // Handing out more reporters than expected raises the divisor. With the one-argument
            // constructor, the count goes from 0 to 1 to 2 as the first two reporters are created.
            if (index >= expectedProgressCount)
            {
                Interlocked.Increment(ref expectedProgressCount);
            }
            var oldValue = 0;
            var progress = new Telvonex.Core.Threading.Progress<int>(progressValue =>
            {
                var newRunningTotal = Interlocked.Add(ref runningTotal, progressValue - oldValue);
                oldValue = progressValue;
                // For example, two reporters at 50 and 0 give 50 / 2 = 25. The divisor is read at
                // report time, so a reporter created later lowers the average.
                totalProgress.Report((int)(newRunningTotal / expectedProgressCount));
            });
            return progress;
        }
    }
}
