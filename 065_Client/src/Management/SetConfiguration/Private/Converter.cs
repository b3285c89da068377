using Telvonex.Core.Contracts;
using WindowsClientApi.DeviceHandling.SetConfiguration;

namespace Client.Management.SetConfiguration.Private
{
    internal static class Converter
    {
        /// <summary>
        /// Map from method enum on client to dto method enum
        /// </summary>
        /// <param name="httpRequestMethod">Enum for http request method</param>
        /// <returns>Enum for http request method used in Dto</returns>
        public static HttpRequestMethodDto ToHttpRequestMethodDto(HttpRequestMethod httpRequestMethod)
        {
            // Only Post and Get have a dto counterpart; any other value, including an unnamed cast
            // integer, fails through the asserter.
            switch (httpRequestMethod)
            {
                case HttpRequestMethod.Post:
                    return HttpRequestMethodDto.Post;
                case HttpRequestMethod.Get:
                    return HttpRequestMethodDto.Get;
                default:
                    throw Asserter.FailException("Unknown http request method: {0}", httpRequestMethod);
            }
        }
    }
}
