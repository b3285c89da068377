/*
 * ApiException subclass with only the two standard constructors, so catching ApiException also
 * catches this type.
 */
namespace Telvonex.PrirorioApi.Common.Exceptions
{
    public class ConcurrencyException : ApiException
    {
        public ConcurrencyException()
        {
        }

        public ConcurrencyException(string message)
            : base(message)
        {
        }
    }
}
