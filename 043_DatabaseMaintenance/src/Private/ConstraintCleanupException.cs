/*
 * Signals that removing foreign key violations from a table failed.
 */
using System;

namespace DatabaseMaintenance.Private
{
	internal class ConstraintCleanupException : Exception
	{
		public ConstraintCleanupException(string message, Exception? innerException = null)
			: base(message, innerException)
		{
		}
	}
}
