/*
 * Lists the HTTP methods a request can use, with POST as 0 and GET as 1.
 */
namespace Client.Management.SetConfigurationAdvanced.Private
{
    public enum HttpRequestMethod
    {
        Post = 0,

        Get = 1,
    }
}
