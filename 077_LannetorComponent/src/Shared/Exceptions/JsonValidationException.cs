/*
 * Distinct CoreException type for JSON validation failures that forwards its message and optional
 * inner exception to the base.
 */
using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Shared.Exceptions;

public class JsonValidationException : CoreException
{
    public JsonValidationException(string message, System.Exception exception = null) : base(message, exception)
    {
    }
}
