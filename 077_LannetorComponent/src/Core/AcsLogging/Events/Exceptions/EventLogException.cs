/*
 * Wraps event-sending failures, passing its message and optional cause on to CoreException.
 */
using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Core.AcsLogging.Events.Exceptions;

public class EventLogException(string message, Exception? innerException = null) : CoreException(message, innerException);
