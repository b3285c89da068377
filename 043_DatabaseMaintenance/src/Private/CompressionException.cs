/*
 * Exception for a failed compression step that carries the MaintenanceResult to report, along with
 * the message and the inner exception.
 */
using System;

namespace DatabaseMaintenance.Private
{
	internal class CompressionException : Exception
	{
		public CompressionException(MaintenanceResult maintenanceResult, string message, Exception? innerException = null)
			: base(message, innerException)
		{
			MaintenanceResult = maintenanceResult;
		}

		public MaintenanceResult MaintenanceResult { get; }
	}
}
