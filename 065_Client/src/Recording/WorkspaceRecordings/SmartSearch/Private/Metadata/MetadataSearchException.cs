/*
 * Exception raised by the metadata smart search when the server call fails, with the standard set
 * of exception constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private.Metadata
{

	[Serializable]
	public class MetadataSearchException : Exception
	{
		public MetadataSearchException()
		{

		}

		public MetadataSearchException(string message) : base(message)
		{

		}

		public MetadataSearchException(string message, Exception exception) : base(message, exception)
		{
		}

		/// <summary>
		/// Rebuilds the exception from serialized data, which the Serializable attribute needs to
		/// work.
		/// </summary>
		protected MetadataSearchException(SerializationInfo serializationInfo, StreamingContext streamingContext)
			: base(serializationInfo, streamingContext)
		{

		}
	}
}
