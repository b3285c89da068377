/*
 * CoreException subtype for server-id lookup failures, carrying a message and an optional inner
 * exception.
 */
using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Config.AcsSystemInfo.Exceptions
{
    public class AcsSystemInfoException : CoreException
    {
        public AcsSystemInfoException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
