/*
 * Carries a stream error code and an optional recording as event data, set once in the constructor
 * and exposed read-only.
 */
using System;
using Client.Configuration.Cameras.ScheduledExport.Data;
namespace Client.Recording.StreamBuffer
{
	public class StreamErrorEventArgs : EventArgs
	{
		private StreamErrorCode streamError;
		private RecordingViewModel recording;
		public RecordingViewModel Recording
		{
			get
			{
				return this.recording;
			}
		}
		public StreamErrorCode StreamError
		{
			get
			{
				return this.streamError;
			}
		}
		/// <summary>
		/// Passes null as the recording, so Recording is null for errors raised without one.
		/// </summary>
		public StreamErrorEventArgs(StreamErrorCode streamError) : this(streamError, null)
		{
		}
		public StreamErrorEventArgs(StreamErrorCode streamError, RecordingViewModel recording)
		{
			this.streamError = streamError;
			this.recording = recording;
		}
	}
}
