/*
 * Exception raised for action failures; passes its message and optional inner exception straight
 * to CoreException.
 */
using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Core.AcsActions.Exceptions
{
    public class AcsActionException : CoreException
    {
        public AcsActionException(string message, Exception innerException = null) : base(message, innerException) { }
    }
}
