/*
 * Opens the motion detection configuration dialog for the given server. It hands the dialog the
 * version settings, the camera, the owner window and a DO converted from the Vmd1 DTO.
 */
using System.Windows;
using DtoDOConverter = Client.Configuration.Cameras.MotionDetection.Vmd1.Private.DtoDOConverter;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cameras.Data;
using WindowsClientApi.Video.MotionDetection;
using WindowsClientApi.Video.MotionDetection.Vmd1;

namespace Client.Configuration.Cameras.MotionDetection.Vmd1
{
  public class Vmd1ConfigurationDialogLauncher : IVmd1ConfigurationDialogLauncher
  {
    public void OpenConfigurationDialog(VmdVersionConfigurationDto vmdVersionConfigurationDto, Vmd1ConfigurationDto vmd1ConfigurationDto, CameraDO selectedCamera, ServerId serverId, Window owner)
    {
      MotionDetectionConfigurationDialog motionDetectionConfigurationDialog = new MotionDetectionConfigurationDialog(serverId)
      {
        VmdVersionConfiguration = vmdVersionConfigurationDto, 
        Vmd1Configuration = DtoDOConverter.ConvertToDO(vmd1ConfigurationDto), 
        SelectedCamera = selectedCamera, 
        Owner = owner
      };
      // ShowDialog blocks until the dialog closes, and its result is not used here.
      motionDetectionConfigurationDialog.ShowDialog();
    }
  }
}
