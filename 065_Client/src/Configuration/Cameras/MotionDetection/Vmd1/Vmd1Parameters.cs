/*
 * Carries the configuration and version DTOs, camera and server that
 * Vmd1ConfigurationDialogViewModel reads in its constructor.
 */
using Client.Common.Cameras.Data;
using WindowsClientApi.Video.MotionDetection;
using WindowsClientApi.Video.MotionDetection.Vmd1;
using Telvonex.ClientCommunication.Servers;

namespace Client.Configuration.Cameras.MotionDetection.Vmd1
{
    public class Vmd1Parameters
    {
        public VmdVersionConfigurationDto VmdVersionConfigurationDto { get; set; }
        public Vmd1ConfigurationDto Vmd1ConfigurationDto { get; set; }

        public CameraDO SelectedCamera { get; set; }
        public ServerId ServerId { get; set; }
    }
}
