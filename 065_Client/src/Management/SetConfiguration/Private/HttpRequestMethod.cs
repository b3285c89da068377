/*
 * Lists two request methods: Post is valued 0 and Get is valued 1.
 */
namespace Client.Management.SetConfiguration.Private
{
    public enum HttpRequestMethod
    {
        Post,
        Get,
    }
}
