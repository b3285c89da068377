/*
 * Opens the VMD1 configuration dialog for the selected camera on a server, owned by a window, from
 * version and VMD1 configurations that were already fetched. It returns void, so no result comes
 * back to the caller.
 */
namespace Client.Configuration.Cameras.MotionDetection.Vmd1
{
    using System.Windows;
    using Telvonex.ClientCommunication.Servers;
    using Client.Common.Cameras.Data;
    using WindowsClientApi.Video.MotionDetection;
    using WindowsClientApi.Video.MotionDetection.Vmd1;

    public interface IVmd1ConfigurationDialogLauncher
    {
        void OpenConfigurationDialog(
            VmdVersionConfigurationDto vmdVersionConfigurationDto,
            Vmd1ConfigurationDto vmd1ConfigurationDto,
            CameraDO selectedCamera,
            ServerId serverId,
            Window owner);
    }
}
