namespace Client.Recording.FrameGrabber.Private
{
	using System.Collections.Generic;
	using System.Linq;

	using Telvonex.MediaStreaming;

	/// <summary>
	/// A container class for the different frames that flows in a raw video frame sample.
	/// </summary>
	public class RawVideoFrameSample
	{
		private readonly IEnumerable<MediaFrame> headerFrames;
		private readonly IEnumerable<MediaFrame> videoFrames;
		/// <summary>
		/// Initializes a new instance of the <see cref="RawVideoFrameSample"/> class.
		/// </summary>
		/// <param name="headerFrames">The header frames.</param>
		/// <param name="videoFrames">The video frames.</param>
		public RawVideoFrameSample(IEnumerable<MediaFrame> headerFrames, IEnumerable<MediaFrame> videoFrames)
		{
			this.headerFrames = headerFrames;
			this.videoFrames = videoFrames;
		}

		/// <summary>
		/// Gets the media type frame.
		/// </summary>
		/// <returns>The media type frame.</returns>
		public MediaFrame GetMediaTypeFrame()
		{
			// The first header frame is taken as the media type frame. An empty header sequence
			// throws InvalidOperationException.
			return headerFrames.First();
		}

		/// <summary>
		/// Gets the video frames.
		/// </summary>
		/// <returns>The video frames</returns>
		public IEnumerable<MediaFrame> GetVideoFrames()
		{
			// The sequence is returned as given. A lazy source is enumerated again on each read.
			return videoFrames;
		}
	}
}
