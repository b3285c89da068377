using System;
using System.Windows;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Cameras.MotionDetection.LegacyVmd
{
    /// <summary>
    /// Opens the VMD1 configuration dialog for the camera in the parameters and waits until it is
    /// closed.
    /// </summary>
    internal class Vmd1ConfigurationDialogLauncher : IVmd1ConfigurationDialogLauncher
    {
        private readonly IViewService viewService;
        private readonly Func<Vmd1Parameters, Vmd1ConfigurationDialogViewModel> viewModelProvider;

        public Vmd1ConfigurationDialogLauncher(IViewService viewService, Func<Vmd1Parameters, Vmd1ConfigurationDialogViewModel> viewModelProvider)
        {
            this.viewService = viewService;
            this.viewModelProvider = viewModelProvider;
        }

        public void OpenConfigurationDialog(Vmd1Parameters vmd1Parameters, Window owner)
        {
            viewService.ShowDialog<Vmd1ConfigurationDialog>(owner, viewModelProvider(vmd1Parameters));
        }
    }
}
