/*
 * Pairs a Type string with a Message string, both stored as passed without checks.
 */
namespace ExternalApi.CommonExceptions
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
