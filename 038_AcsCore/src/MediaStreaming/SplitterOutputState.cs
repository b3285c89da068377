/*
 * Holds one reader's state over a frame buffer: where it reads next, an optional pre-roll limit, a
 * semaphore counting readable frames and an overflow flag. IsFrameBufferOverflown measures the
 * frames and bytes still unread from NextReadPosition. It then leaves the verdict to the
 * isOverflown delegate given at construction.
 */
namespace AcsCore.MediaStreaming
{
    using System.Threading;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Text;

    internal class SplitterOutputState
    {
        private readonly MediaFrameSplitter.IsSplitterBufferOverflown isOverflown;
        private readonly Synchronized<uint> nextReadPosition = new Synchronized<uint>();
        private readonly Synchronized<bool> isBufferOverflown = new Synchronized<bool>(false);

        public SplitterOutputState(uint nextReadPosition, 
            uint? preRollBeforePosition, 
            uint availableFrames,
            MediaFrameSplitter.IsSplitterBufferOverflown isOverflown)
        {
            // The read position must not be past the pre-roll position; reading from 5 with
            // pre-roll 8 passes, while 9 with 8 fails.
            Parameter.Requires(
                !preRollBeforePosition.HasValue || !(nextReadPosition > preRollBeforePosition.Value),
                Txt.I($"nextReadPosition: {nextReadPosition}, preRollBeforePosition: {preRollBeforePosition}"));

            this.NextReadPosition = nextReadPosition;
            this.PreRollBeforePosition = preRollBeforePosition;
            // The semaphore starts with one permit per frame already available, and the
            // int.MaxValue ceiling leaves room for later releases to keep adding.
            this.FrameCounter = new Semaphore((int)availableFrames, int.MaxValue);
            this.isOverflown = isOverflown;
        }

        public uint NextReadPosition
        {
            get => this.nextReadPosition.Value;
            set => this.nextReadPosition.Value = value;
        }

        public uint? PreRollBeforePosition { get; }

        public Semaphore FrameCounter { get; }

        public bool IsBufferOverflown
        {
            get => this.isBufferOverflown.Value;
            set => this.isBufferOverflown.Value = value;
        }

        public bool IsFrameBufferOverflown(IFrameBuffer frameBuffer)
        {
            // Both figures are taken from NextReadPosition onward, so frames this reader has
            // already passed do not count toward overflow.
            uint framesCount = frameBuffer.GetNumberOfFramesFromPosition(this.NextReadPosition);
            ulong bufferSize = frameBuffer.GetBufferSize(this.NextReadPosition);
            return this.isOverflown(framesCount, bufferSize);
        }
    }
}
