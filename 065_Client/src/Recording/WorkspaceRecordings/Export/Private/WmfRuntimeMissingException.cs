namespace Client.Recording.WorkspaceRecordings.Export.Private
{
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// Thrown when the Windows Media Format Runtime is not available.
	/// </summary>
	[Serializable]
	public class WmfRuntimeMissingException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="WmfRuntimeMissingException"/> class.
		/// </summary>
		public WmfRuntimeMissingException()
			: base("Windows Media Format Runtime is required.")
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="WmfRuntimeMissingException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		public WmfRuntimeMissingException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="WmfRuntimeMissingException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="innerException">The inner exception.</param>
		public WmfRuntimeMissingException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="WmfRuntimeMissingException"/> class.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The streaming context.</param>
		protected WmfRuntimeMissingException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
