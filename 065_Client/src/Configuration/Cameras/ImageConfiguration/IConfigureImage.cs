/*
 * Opens image-configuration dialogs, owned by the supplied window, either for a collection of
 * cameras or asynchronously for one camera on a given server.
 */
namespace Client.Configuration.Cameras.ImageConfiguration
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using Telvonex.ClientCommunication.Servers;
    using Client.Common.Cameras.Data;

    public interface IConfigureImage
    {
        void OpenImageConfigurationCameraDialog(
            Window owner,
            ObservableCollection<CameraDO> cameras);

        /// <summary>
        /// Returns a Task, unlike the collection overload, so callers can await the single-camera
        /// flow.
        /// </summary>
        System.Threading.Tasks.Task OpenImageConfigurationDialogAsync(
            Window owner,
            ServerId serverId,
            CameraDO camera);
    }
}
