/*
 * Wraps alarm-sending failures, passing its message and optional cause on to CoreException.
 */
using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Core.AcsLogging.AlarmLogging.Exceptions;

public class AlarmLogException(string message, Exception? innerException = null) : CoreException(message, innerException);
