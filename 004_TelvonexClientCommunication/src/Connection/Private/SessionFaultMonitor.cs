using System;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using Telvonex.Core.Logging;


namespace Telvonex.ClientCommunication.Connection.Private
{
	/// <summary>
	/// An implementation of IClientMessageInspector which can monitor response messages from the server to determine
	/// if the current client connection session needs to be faulted. Sessions can be considered faulted in
	/// the following situations:
	/// - The server returned a response with a fault which specifies that the client is unknown or is considered
	/// to have an invalid session.
	/// In these cases, the session state may be corrupted with no way of recovery, thus the current client proxy
	/// is considered in faulted state.
	/// </summary>
	internal class SessionFaultMonitor : ISessionFaultMonitor, IClientMessageInspector
	{
		/// <summary>
		/// Matched by full type name against the server's ExceptionDetail, so the server must
		/// report exactly this type for the session to be closed.
		/// </summary>
		private static readonly Type[] SessionFaultExceptionTypes = new[] { typeof(UnauthorizedAccessException) };


		public event EventHandler<EventArgs> SessionFaulted;


		/// <summary>
		/// Nothing to correlate; only replies are inspected.
		/// </summary>
		public object BeforeSendRequest(ref Message request, IClientChannel channel)
		{
			return null;
		}

		public void AfterReceiveReply(ref Message reply, object correlationState)
		{
			// Non-fault replies pass through untouched and are never buffered.
			if (!reply.IsFault)
			{
				return;
			}

			// A message can only be read once so the fault message is buffered before trying to read it.

			var bufferedMessage = reply.CreateBufferedCopy(int.MaxValue);

			// The original message is now spent so it can be replaced with the fresh copy.
			reply = bufferedMessage.CreateMessage();

			// A second copy from the buffer is read for the fault, leaving the copy handed back to
			// WCF unread.
			var fault = MessageFault.CreateFault(bufferedMessage.CreateMessage(), int.MaxValue);

			// Deserialise the fault exception contained in the message fault.
			var exceptionDetail = TryGetExceptionDetail(fault);
			// Faults without detail or with an undeserialisable detail never close the session.
			if (exceptionDetail != null &&
				SessionFaultExceptionTypes.Any(type => type.FullName == exceptionDetail.Type))
			{
				Log.Warn("Closing session due to server exception: {0}", exceptionDetail);
				this.OnSessionFaulted(EventArgs.Empty);
			}
		}


		protected virtual void OnSessionFaulted(EventArgs e)
		{
			this.RaiseEvent(this.SessionFaulted, e);
		}


		private void RaiseEvent<T>(EventHandler<T> eventHandler, T eventArgs)
			where T : EventArgs
		{
			if (eventHandler != null)
			{
				eventHandler(this, eventArgs);
			}
		}

		private static ExceptionDetail TryGetExceptionDetail(MessageFault fault)
		{
			if (!fault.HasDetail)
			{
				return null;
			}

			try
			{
				// Only faults carrying ExceptionDetail are recognised; a fault of another detail
				// type gives a SerializationException and is treated as no detail.
				return fault.GetDetail<ExceptionDetail>();
			}
			catch (SerializationException se)
			{
				Log.Warn(se);
				return null;
			}
		}
	}
}
