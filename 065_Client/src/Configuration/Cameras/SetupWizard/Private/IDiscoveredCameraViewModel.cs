/*
 * View model for one camera found by discovery in the setup wizard. It wraps a DiscoveredCamera,
 * exposes its address, name, serial, model and status, and tracks credential and checked state. It
 * can be filtered and checked, and raises IsCheckedChanged.
 */
using Client.Configuration.Devices.AddEditDevices.Wizard;
using Client.Configuration.Discovery;
namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using System;
    using System.ComponentModel;
    using Telvonex.UI.Mvvm;
    using Client.Configuration.Cameras.SetupWizard.Status;
    using Client.Common.Cameras;
    using JetBrains.Annotations;

    public interface IDiscoveredCameraViewModel : IViewModelBase, INotifyPropertyChanged, IFilterable, ICheckable
    {
        event EventHandler<CheckedStateChangedEventArgs> IsCheckedChanged;

        DiscoveredCamera Camera { get; }

        DisplayAddress DisplayAddress { get; }

        /// <summary>
        /// The display name may be null, so bindings and callers must handle its absence.
        /// </summary>
        [CanBeNull]
        CameraDisplayName DisplayName { get; set; }

        string SerialNumber { get; }

        /// <summary>
        /// Update camera view model with new camera.
        /// </summary>
        /// <param name="updatedCamera">New camera</param>
        void Update(DiscoveredCamera updatedCamera);

        string Model { get; }

        /// <summary>
        /// Fully qualified so that the Discovery namespace's IStatusViewModel is chosen explicitly.
        /// </summary>
        Client.Configuration.Discovery.IStatusViewModel Status { get; }

        bool HasInvalidCredentials { get; }

        /// <summary>
        /// Settable, unlike HasInvalidCredentials.
        /// </summary>
        bool IsVerifyingCredentials { get; set; }

        /// <summary>
        /// Camera has multiple view areas.
        /// </summary>
        bool HasMultipleViewAreas { get; }

        bool DefaultCheckedState { get; }
    }
}
