/*
 * HTTP method names this server compares incoming requests against.
 */
namespace MediaServer.Http
{
    public static class HttpMethod
    {
        public const string Head = "HEAD";
        public const string Get = "GET";
        public const string Post = "POST";
    }
}
