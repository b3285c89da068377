/*
 * ApiException subtype with the same two constructors, so catching ApiException also catches it.
 */
namespace ExternalApi.CommonExceptions
{
    public class CommunicationException : ApiException
    {
        public CommunicationException() : base()
        {
        }

        public CommunicationException(string message) : base(message)
        {
        }
    }
}
