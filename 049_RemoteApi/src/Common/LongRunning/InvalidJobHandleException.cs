/*
 * A CommunicationException raised for a job handle; the Guid constructor builds its message as
 * "jobHandle: " followed by the Guid.
 */
namespace WindowsClientApi.Common.LongRunning
{
	using System;
	using System.Runtime.Serialization;
	using System.ServiceModel;

	[Serializable]
	public class InvalidJobHandleException : CommunicationException
	{
		public InvalidJobHandleException()
		{
		}
        
		public InvalidJobHandleException(Guid jobHandle)
			: base("jobHandle: " + jobHandle)
		{
		}

		public InvalidJobHandleException(string message)
			: base(message)
		{
		}

		public InvalidJobHandleException(string message, Exception exception)
			: base(message, exception)
		{
		}

		/// <summary>
		/// This serialization constructor goes with [Serializable], so the exception can be rebuilt
		/// from SerializationInfo.
		/// </summary>
		protected InvalidJobHandleException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
