using AcsCore.MediaFileFormat;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
	using Telvonex.Core.Logging;

	/// <summary>
	/// Splits a buffer file when written frames cross into the next time segment.
	/// </summary>
	public class FileDurationSplittingStrategy : IFileSplittingStrategyExtended
	{
		private readonly ITimeSegments timeSegments;

		public FileDurationSplittingStrategy(ITimeSegments timeSegments)
		{
			this.timeSegments = timeSegments;
		}

		public bool ShouldSplitFile(AcsCore.MediaFileFormat.IMediaFormatWriter writer)
		{
			var currentSegmentIndex = this.timeSegments.CurrentBufferingIndex;
			// Without an active segment there is no boundary to compare against.
			if (!currentSegmentIndex.HasValue)
			{
				Log.Debug("CurrentBufferingIndex is null");
				return false;
			}

			// No more segments available after the current one.
			if (this.timeSegments.CurrentBufferingIndex == this.timeSegments.Count - 1)
			{
				return false;
			}

			// if the timestamp of the current media frame is greater or equal to next segments startTime.
			var lastMediaFrameStartTime = writer.LastMediaFrameStartTime;
			var currentSegmentNextIndex = this.timeSegments.CurrentBufferingIndex.Value + 1;
			// Greater or equal, so a frame exactly on the next segment's start goes into the new
			// file.
			return lastMediaFrameStartTime >= this.timeSegments.GetSegmentStartTime(currentSegmentNextIndex);
		}

		/// <summary>
		/// Splitting is never forced; only the segment boundary check above applies.
		/// </summary>
		public bool MustSplitFile(IMediaFormatWriter writer)
		{
			return false;
		}
	}
}
