/*
 * Exception for failures around the component's web pages, wrapping the exception that caused
 * them.
 */
using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Core.WebPages.Exceptions;

public class ComponentWebPageException : CoreException
{
    public ComponentWebPageException(string message, Exception innerException)
        : base(message, innerException)
    {

    }
}
