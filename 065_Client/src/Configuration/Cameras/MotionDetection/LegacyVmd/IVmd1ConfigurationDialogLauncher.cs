/*
 * Opens the Vmd1 configuration dialog for the given parameters, owned by a WPF window.
 */
using Telvonex.ClientCommunication.Servers;
using System.Windows;

namespace Client.Configuration.Cameras.MotionDetection.LegacyVmd
{
    public interface IVmd1ConfigurationDialogLauncher
    {
        void OpenConfigurationDialog(Vmd1Parameters vmd1Parameters, Window owner);
    }
}
