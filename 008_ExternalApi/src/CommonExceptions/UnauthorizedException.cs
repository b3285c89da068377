/*
 * ApiException subtype with the same two constructors, so catching ApiException also catches it.
 */
namespace ExternalApi.CommonExceptions
{
    public class UnauthorizedException : ApiException
    {
        public UnauthorizedException() : base()
        {
        }

        public UnauthorizedException(string message) : base(message)
        {
        }
    }
}
