/*
 * Keeps a window of media frames addressed by ever-growing absolute positions, so readers can
 * count, measure and fetch frames by position. Frames are appended at NextAddPosition and dropped
 * from the front by RemoveFrames, which advances PositionOfFirstMediaFrame. The GOP helpers find
 * the last video sync point at or before a position. GetNumberOfFramesToRemove uses that point to
 * trim only frames that come before the reader's group of pictures.
 */
namespace AcsCore.MediaStreaming
{
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Text;
    using Telvonex.MediaStreaming;

    internal class FrameBuffer : IFrameBuffer
    {
        /// <summary>
        /// Entries stay in position order, and index i holds position PositionOfFirstMediaFrame +
        /// i, because adds take NextAddPosition and removals take from the front.
        /// </summary>
        private readonly List<BufferedMediaFrame> bufferedMediaFrames;
        private readonly ILog log = Log.Create();

        public FrameBuffer()
        {
            this.log.Debug("Constructing");
            this.PositionOfFirstMediaFrame = 0;
            this.bufferedMediaFrames = new List<BufferedMediaFrame>();
        }

        public uint FrameCount => (uint)this.bufferedMediaFrames.Count;

        public uint PositionOfFirstMediaFrame { get; private set; }

        /// <summary>
        /// With first position 10 and 6 buffered frames, the next frame gets position 16.
        /// </summary>
        public uint NextAddPosition => this.PositionOfFirstMediaFrame + (uint)this.bufferedMediaFrames.Count;

        private bool HasVideo => this.bufferedMediaFrames.Any(frame => frame.MajorFormat == MajorFormat.MFVideo);

        public void AddFrame(MediaFrame frame)
        {
            var format = frame.MajorFormat;
            Asserter.Requires(IsExpectedFormat(format), $"Unexpected format: {format}");

            // Frames of formats other than video or MP4 that are not sync points are rejected
            // here, before anything is stored.
            VerifySyncPointFrame(frame);

            this.bufferedMediaFrames.Add(new BufferedMediaFrame(this.NextAddPosition, frame));
        }

        public uint GetNumberOfFramesFromPosition(uint position)
        {
            var nextAddPosition = this.NextAddPosition;
            AssertPositionNotTooLarge(position, nextAddPosition);

            // The count runs from position up to the end; with NextAddPosition 16 and position 13
            // it is 3, and a position equal to NextAddPosition gives 0.
            return nextAddPosition - position;
        }

        public ulong GetBufferSize(uint position)
        {
            var nextAddPosition = this.NextAddPosition;
            AssertPositionNotTooLarge(position, nextAddPosition);

            // Data lengths of frames at or after position are summed into a ulong, starting from 0
            // when there are none.
            return this.bufferedMediaFrames.Where(x => x.Position >= position).Aggregate(
                0ul,
                (sum, next) => sum + next.DataLength);
        }

        public uint? GetPositionOfLastVideoFrame()
        {
            var videoFrames = this.bufferedMediaFrames.Where(x => x.MajorFormat == MajorFormat.MFVideo).ToList();
            if (!videoFrames.Any())
            {
                return null;
            }

            return videoFrames.Last().Position;
        }

        public uint GetStartPositionOfLastGop()
        {
            // Starting from NextAddPosition, the search covers every buffered frame and so finds
            // the newest video sync point.
            var startPositionOfGop = this.GetStartPositionOfGop(this.NextAddPosition);

            Asserter.Requires(
                startPositionOfGop >= this.PositionOfFirstMediaFrame,
                Txt.I($"{startPositionOfGop}, {this.PositionOfFirstMediaFrame}"));

            return startPositionOfGop;
        }

        public MediaFrame? TryGetFrame(uint position)
        {
            // A position already removed or not yet added falls through to the warning and a null
            // result.
            if (this.bufferedMediaFrames.Any(x => x.Position == position))
            {
                return this.bufferedMediaFrames.First(x => x.Position == position).ToMediaFrame();
            }

            this.log.Warn(Txt.I(
                $"Could not find frame at position {position}.",
                $"Start position: {this.PositionOfFirstMediaFrame}, Next add position: {this.NextAddPosition}, ",
                $"Has video: {this.HasVideo}"));

            return null;
        }

        public uint GetNumberOfFramesToRemove(uint nextReadPosition)
        {
            // Only frames before the GOP holding nextReadPosition may go. For example, with first
            // position 10, a video sync point at 12, video at 13 and audio at 14, reading at 14
            // gives GOP start 12 and 12 - 10 = 2 frames to remove.
            return this.GetNumberOfFramesToPosition(this.GetStartPositionOfGop(nextReadPosition));
        }

        public void RemoveFrames(uint numberOfFramesToRemove)
        {
            Parameter.Requires(numberOfFramesToRemove <= this.bufferedMediaFrames.Count, Txt.I($"{numberOfFramesToRemove}, {this.bufferedMediaFrames.Count}"));

            // Advancing the first position by the same count keeps the position-to-index mapping
            // intact for the remaining frames.
            this.PositionOfFirstMediaFrame += numberOfFramesToRemove;
            this.bufferedMediaFrames.RemoveRange(0, (int)numberOfFramesToRemove);
        }

        private uint GetNumberOfFramesToPosition(uint position)
        {
            Parameter.Requires(
                this.PositionOfFirstMediaFrame <= position,
                Txt.I($"positionOfFirstMediaFrame: {this.PositionOfFirstMediaFrame}, position: {position}"));

            return position - this.PositionOfFirstMediaFrame;
        }

        private static bool IsExpectedFormat(MajorFormat format)
        {
            // I-frame culling not supported for other formats than: MFVideo, MFMetadata, MFAudio, MFMp4
            return format == MajorFormat.MFVideo
                   || format == MajorFormat.MFMetadata
                   || format == MajorFormat.MFAudio
                   || format == MajorFormat.MFMp4;
        }

        private uint GetStartPositionOfGop(uint givenPosition)
        {
            Asserter.Requires(
                givenPosition >= this.PositionOfFirstMediaFrame,
                Txt.I($"{givenPosition}, {this.PositionOfFirstMediaFrame}"));

            // Position 0 is returned as its own GOP start.
            if (givenPosition == 0)
            {
                return 0;
            }

            // If no video frame sits at or before the position, there is no GOP to protect, and
            // the position itself is returned.
            var allFrameLessThanGivenPositionAreAudioFrames = this.bufferedMediaFrames
                .Where(x => x.Position <= givenPosition)
                .All(x => x.MajorFormat != MajorFormat.MFVideo);

            return allFrameLessThanGivenPositionAreAudioFrames
                ? givenPosition
                : this.bufferedMediaFrames
                    .Where(x => x.Position <= givenPosition)
                    .Where(x => x.MajorFormat == MajorFormat.MFVideo)
                    .Last(x => x.IsSyncPoint).Position;
        }

        private static void AssertPositionNotTooLarge(uint position, uint nextAddPosition)
        {
            Parameter.Requires(
                position <= nextAddPosition,
                Txt.I($"position: {position}, nextAddPosition: {nextAddPosition}"));
        }

        private static void VerifySyncPointFrame(MediaFrame frame)
        {
            // Video and MP4 frames may be non-sync, while every other format must be a sync point
            // on its own.
            switch (frame.MajorFormat)
            {
                case MajorFormat.MFVideo:
                case MajorFormat.MFMp4:
                    break;
                default:
                    if (!frame.IsSyncPoint)
                    {
                        throw new MediaException(Txt.I($"Frame buffer only support non sync point frames for video format. ", $"Found non sync point for frame with {frame.MajorFormat} format"));
                    }

                    break;
            }
        }

        /// <summary>
        /// Pairs a frame with the absolute position it received when added.
        /// </summary>
        private struct BufferedMediaFrame
        {
            private readonly MediaFrame mediaFrame;

            public BufferedMediaFrame(uint position, MediaFrame mediaFrame)
            {
                this.Position = position;
                this.mediaFrame = mediaFrame;
            }

            public uint Position { get; }

            public MajorFormat MajorFormat => this.mediaFrame.MajorFormat;

            public bool IsSyncPoint => this.mediaFrame.IsSyncPoint;

            /// <summary>
            /// This length feeds the byte totals in GetBufferSize.
            /// </summary>
            public uint DataLength => this.mediaFrame.Data!.Length;

            public MediaFrame ToMediaFrame()
            {
                return this.mediaFrame;
            }
        }
    }
}
