/*
 * ApiException subtype with the same two constructors, so any ApiException handler also catches
 * it.
 */
namespace ExternalApi.CommonExceptions
{
    public class ConcurrencyException : ApiException
    {
        public ConcurrencyException() : base()
        {
        }

        public ConcurrencyException(string message) : base(message)
        {
        }
    }
}
