/*
 * Derives from ApiException, so any handler that catches ApiException also catches it; it adds no
 * data beyond the message.
 */
namespace Telvonex.PrirorioApi.Common.Exceptions
{
    public class CommunicationException : ApiException
    {
        public CommunicationException()
        {
        }

        public CommunicationException(string message)
            : base(message)
        {
        }
    }
}
