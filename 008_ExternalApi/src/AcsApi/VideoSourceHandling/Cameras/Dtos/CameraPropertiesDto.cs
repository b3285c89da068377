/*
 * Holds a camera's display and identification strings (name, video view token, model and MAC
 * address), set once in the constructor and never validated or normalised.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.Cameras.Dtos
{
    public class CameraPropertiesDto
    {
        public CameraPropertiesDto(string name, string videoViewToken, string model, string macAddress)
        {
            Name = name;
            VideoViewToken = videoViewToken;
            Model = model;
            MacAddress = macAddress;
        }

        public string Name { get; }
        public string VideoViewToken { get; }
        public string Model { get; }
        public string MacAddress { get; }
    }
}
