namespace WindowsClientApi.DeviceHandling.SetConfiguration
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The HTTP request to send to each device: path, method, and the body with its content type.
    /// </summary>
    [DataContract]
    public class SetConfigurationDataDto
    {
        public SetConfigurationDataDto(string devicePath, HttpRequestMethodDto httpRequestMethod, string content, string contentType)
        {
            DevicePath = devicePath;
            HttpRequestMethod = httpRequestMethod;
            Content = content;
            ContentType = contentType;
        }

        [DataMember] public string DevicePath { get; private set; }
        [DataMember] public HttpRequestMethodDto HttpRequestMethod { get; private set; }
        [DataMember] public string Content { get; private set; }
        [DataMember] public string ContentType { get; private set; }
    }
}
