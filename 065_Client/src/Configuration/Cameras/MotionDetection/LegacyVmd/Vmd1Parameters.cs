/*
 * Bundles what the Vmd1 configuration dialog view model is built from: the camera's configuration
 * DTO, the selected camera and its server id.
 */
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cameras.Data;
using WindowsClientApi.Video.MotionDetection.LegacyVmd;

namespace Client.Configuration.Cameras.MotionDetection.LegacyVmd
{
    public class Vmd1Parameters
    {
        public Vmd1ConfigurationDto Vmd1ConfigurationDto { get; set; }
        public CameraModel SelectedCamera { get; set; }
        public ServerId ServerId { get; set; }
    }
}
