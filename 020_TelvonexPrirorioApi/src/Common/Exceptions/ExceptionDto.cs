/*
 * Immutable pair of a type string and a message, set once in the constructor and exposed read-only
 * with no null checks.
 */
namespace Telvonex.PrirorioApi.Common.Exceptions
{
    public class ExceptionDto
    {
        public ExceptionDto(string type, string message)
        {
            Type = type;
            Message = message;
        }

        public string Type { get; }

        public string Message { get; }
    }
}
