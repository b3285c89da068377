/*
 * Common base of CommunicationException, ConcurrencyException, UnauthorizedException and
 * PtzPriorityException, with a parameterless and a message constructor.
 */
namespace ExternalApi.CommonExceptions
{
    public class ApiException : System.Exception
    {
        public ApiException() : base()
        {
        }
        public ApiException(string message) : base(message)
        {
        }
    }
}
