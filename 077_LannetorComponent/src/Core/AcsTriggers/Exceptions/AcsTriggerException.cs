/*
 * Exception type thrown for trigger evaluation errors.
 */
using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Core.AcsTriggers.Exceptions;

public class AcsTriggerException(string message, Exception? innerException = null) : CoreException(message, innerException)
{
}
