using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using System;

namespace Client.Configuration.Cameras.SetupWizard.Private
{
    /// <summary>
    /// Parameters for discovered camera model
    /// </summary>
    public class DiscoveredCameraParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DiscoveredCameraParameters"/> class
        /// </summary>
        /// <param name="camera">Discovered camera</param>
        /// <param name="editCredentials">Action for editing credentials</param>
        /// <param name="setOrientation">Action for setting orientation</param>
        /// <param name="ownerViewModel">Owner view model</param>
        public DiscoveredCameraParameters(
            DiscoveredCamera camera,
            Action<IViewModelBase, IDiscoveredCameraViewModel> editCredentials,
            Action<IViewModelBase, IDiscoveredCameraViewModel> setOrientation,
            IViewModelBase ownerViewModel)
        {
            // All four arguments are required, so the properties below are never null once
            // constructed.
            Parameter.RequiresNotNull(camera);
            Parameter.RequiresNotNull(editCredentials);
            Parameter.RequiresNotNull(setOrientation);
            Parameter.RequiresNotNull(ownerViewModel);

            // The properties have private setters, so these values stay fixed after construction.
            Camera = camera;
            EditCredentials = editCredentials;
            SetOrientation = setOrientation;
            OwnerViewModel = ownerViewModel;
        }

        /// <summary>
        /// Gets Camera
        /// </summary>
        public DiscoveredCamera Camera { get; private set; }

        /// <summary>
        /// Gets action for editing credentials
        /// </summary>
        public Action<IViewModelBase, IDiscoveredCameraViewModel> EditCredentials { get; private set; }

        /// <summary>
        /// Gets action for setting camera orientation
        /// </summary>
        public Action<IViewModelBase, IDiscoveredCameraViewModel> SetOrientation { get; private set; }

        /// <summary>
        /// Gets OwnerViewModel
        /// </summary>
        public IViewModelBase OwnerViewModel { get; private set; }
    }
}
