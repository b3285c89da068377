/*
 * Buffers a process's output lines in a blocking queue that holds at most 100 lines. The producer
 * calls AddLine for each line and EndOfOutput at the end, while a consumer enumerates, taking each
 * line once and finishing when output has ended and the queue is empty.
 */
using System.Collections;
using System.Collections.Concurrent;

namespace DatabaseManagement.Tools
{
    internal class ProcessOutputLineStreamer : IProcessOutputLineStreamer
    {
        private const int MaxLines = 100;
        private readonly CancellationToken cancellationToken;

        private bool abandoned;
        private readonly BlockingCollection<string> lines = new BlockingCollection<string>(MaxLines);
        public ProcessOutputLineStreamer(CancellationToken cancellationToken)
        {
            this.cancellationToken = cancellationToken;
        }

        public bool OutputCompleted => lines.IsAddingCompleted;

        public IEnumerator<string> GetEnumerator() => lines.GetConsumingEnumerable(cancellationToken).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void AddLine(string line)
        {
            // Each attempt waits up to MaxLines milliseconds for space, and while the queue stays
            // full the loop retries until Abandon is called; a cancelled token makes TryAdd throw.
            while (!abandoned && !lines.TryAdd(line, MaxLines, cancellationToken))
            {
                // Retry...
            }
        }

        public void EndOfOutput() => lines.CompleteAdding();

        public void Abandon() => abandoned = true;

        public void Dispose() => lines.Dispose();
    }
}
