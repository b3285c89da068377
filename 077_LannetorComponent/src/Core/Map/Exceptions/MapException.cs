/*
 * Map-specific error, forwarding message and optional inner exception to CoreException.
 */
namespace Lannetor.Component.Core.Map.Exceptions;
public class MapException: Shared.Exceptions.CoreException
{
    public MapException(string message,Exception? innerException=null): base(message,innerException)
    {
    }
}
