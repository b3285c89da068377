/*
 * Holds one predefined device request: a display name, a device-relative path, an HTTP method, an
 * optional body and its content type. All values are set once in the constructor. The name and
 * path are checked by RequiresNotNull, while the body and content type may be null or empty.
 */
using Telvonex.Core;
using Telvonex.Core.Contracts;

namespace Client.Management.SetConfiguration.Private
{
    public class DeviceRequest
    {
        public DeviceRequest(string niceName, string vapixPath, HttpRequestMethod httpRequestMethod, string content, string contentType)
        {
            Parameter.RequiresNotNull(niceName);
            Parameter.RequiresNotNull(vapixPath);
            NiceName = niceName;
            VapixPath = vapixPath;
            HttpRequestMethod = httpRequestMethod;
            Content = content;
            ContentType = contentType;
        }

        public string NiceName { get; }

        public string VapixPath { get; }

        public HttpRequestMethod HttpRequestMethod { get; }

        public string Content { get; }

        public string ContentType { get; }
    }
}
