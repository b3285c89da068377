/*
 * Web page operation failure carrying a message and an optional inner exception.
 */
using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Core.WebPages.Exceptions;

public class WebPageException(string message, Exception? innerException = null) : CoreException(message, innerException)
{

}
