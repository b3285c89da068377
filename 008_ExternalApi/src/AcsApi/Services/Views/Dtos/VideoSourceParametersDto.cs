/*
 * Parameters of a video source view: the camera id, a name and privilege strings.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.Views.Dtos
{
    public class VideoSourceParametersDto
    {
        public string CameraId { get; set; }
        public string Name { get; set; }
        public List<string> Privileges { get; set; }
    }
}
