/*
 * Converts the client's HttpRequestMethod value into the HttpRequestMethodDto used by the
 * device-handling API, mapping Post and Get one to one.
 */
using Telvonex.Core.Contracts;
using Client.Management.SetConfigurationAdvanced.Private;
using WindowsClientApi.DeviceHandling.SetConfiguration;

namespace Client.Management.SetConfigurationAdvanced
{
    internal static class HttpRequestMethodDtoConverter
    {
        public static HttpRequestMethodDto ToHttpRequestMethodDto(HttpRequestMethod httpRequestMethod)
        {
            switch (httpRequestMethod)
            {
                case HttpRequestMethod.Post:
                    return HttpRequestMethodDto.Post;
                case HttpRequestMethod.Get:
                    return HttpRequestMethodDto.Get;
                default:
                    // Any value other than Post or Get ends here and throws an exception carrying
                    // the unmapped value, instead of returning some default method.
                    throw Asserter.FailException(
                        "Unknown http request method: {0}", httpRequestMethod);
            }
        }
    }
}
