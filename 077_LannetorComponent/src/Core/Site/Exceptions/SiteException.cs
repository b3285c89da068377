/*
 * Site-specific CoreException subtype that passes a message and an optional inner exception to its
 * base.
 */
using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Core.Site.Exceptions
{
    public class SiteException : CoreException
    {
        public SiteException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
