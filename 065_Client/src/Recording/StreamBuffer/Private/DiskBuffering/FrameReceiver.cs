using System.Collections.Generic;
using Telvonex.MediaStreaming;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
	/// <summary>
	/// IMediaFrameWriteFilter used to store media frames in memory.
	/// </summary>
	internal class FrameReceiver : IMediaFrameWriteFilter
	{
		/// <summary>
		/// Frames are kept in memory without limit, and the list given out is the live one.
		/// </summary>
		private readonly List<MediaFrame> frames;

		/// <summary>
		/// Gets the list with frames captured.
		/// </summary>
		public IList<MediaFrame> Frames 
		{
			get { return frames; }
		}

		public FrameReceiver()
		{
			this.frames = new List<MediaFrame>();
		}

		/// <summary>
		/// Start and Stop do nothing; frames are collected from the first Write onward.
		/// </summary>
		public void Start()
		{
		}

		public void Stop()
		{
		}

		public void Write(MediaFrame mediaFrame)
		{
			this.frames.Add(mediaFrame);
		}
	}
}
