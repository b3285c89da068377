using System;
using System.Runtime.Serialization;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
	/// <summary>
	/// The exception that is thrown when recordings is missing from a <see cref="BufferedRecording"/>.
	/// </summary>
	[Serializable]
	public class MissingRecordingException : Exception
	{
		#region Constructors

		public MissingRecordingException()
		{ }

		public MissingRecordingException(string message)
			: base(message)
		{ }

		public MissingRecordingException(string message, Exception innerException)
			: base(message, innerException)
		{ }

		/// <summary>
		/// Serialization constructor, needed by [Serializable] so the exception can be rebuilt
		/// after crossing a serialization boundary.
		/// </summary>
		protected MissingRecordingException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{ }

		#endregion
	}
}
