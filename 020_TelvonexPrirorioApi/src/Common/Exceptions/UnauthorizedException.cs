/*
 * ApiException subclass with no data beyond its message; handlers that catch ApiException also
 * receive it.
 */
namespace Telvonex.PrirorioApi.Common.Exceptions
{
    public class UnauthorizedException : ApiException
    {
        public UnauthorizedException()
        {
        }

        public UnauthorizedException(string message)
            : base(message)
        {
        }
    }
}
