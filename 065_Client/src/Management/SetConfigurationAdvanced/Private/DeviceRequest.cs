/*
 * Immutable description of one request sent to a device: a display name, the path on the device,
 * the HTTP method, the body and its content type, all fixed by the constructor and exposed through
 * read-only properties.
 */
using Telvonex.Core.Contracts;

namespace Client.Management.SetConfigurationAdvanced.Private
{
    public class DeviceRequest
    {
        public DeviceRequest(
            string niceName, string vapixPath,
            HttpRequestMethod httpRequestMethod, string content, string contentType)
        {
            // Only the name and path are checked for null; content and contentType may be empty,
            // as in the GET entry of DeviceRequestList, which passes string.Empty for both.
            Parameter.RequiresNotNull(niceName);
            Parameter.RequiresNotNull(vapixPath);

            this.NiceName = niceName;
            this.VapixPath = vapixPath;
            this.HttpRequestMethod = httpRequestMethod;
            this.Content = content;
            this.ContentType = contentType;
        }

        public string NiceName { get; }
        public string VapixPath { get; }
        public HttpRequestMethod HttpRequestMethod { get; }
        public string Content { get; }
        public string ContentType { get; }
    }
}
