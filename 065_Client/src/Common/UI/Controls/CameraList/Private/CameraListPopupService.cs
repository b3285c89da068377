/*
 * Relays camera list popup requests from anywhere in the client to the popup view models.
 * OpenCameraListPopup raises OpenCameraListPopupRequested, UpdateCameraListPopupState broadcasts a
 * window's open or closed state, and Navigate passes a chosen camera on to the view navigation
 * service.
 */
using System;
using System.Windows;
using Telvonex.Core.DependencyInjection;
using Client.Application.ViewNavigation;
using Client.Common.Cameras.Data;

namespace Client.Common.UI.Controls.CameraList.Private
{
    [SingleInstance]
    public class CameraListPopupService : ICameraListPopupService
    {
        private readonly IViewNavigationService viewNavigationService;

        public CameraListPopupService(IViewNavigationService viewNavigationService)
        {
            this.viewNavigationService = viewNavigationService;
        }

        public event EventHandler<EventArgs> OpenCameraListPopupRequested;

        public event EventHandler<CameraListPopupStateEventArgs> CameraListPopupStateChanged;

        public void OpenCameraListPopup()
        {
            RaiseEvent(OpenCameraListPopupRequested, EventArgs.Empty);
        }

        public void UpdateCameraListPopupState(Window owner, bool isOpen)
        {
            RaiseEvent(CameraListPopupStateChanged, new CameraListPopupStateEventArgs(owner, isOpen));
        }

        public void Navigate(CameraModel camera)
        {
            viewNavigationService.Navigate(camera);
        }

        /// <summary>
        /// Handlers run synchronously on the caller's thread, and with no subscribers nothing
        /// happens. The handler is read once into the parameter, so an unsubscribe after the null
        /// check does not change the delegate that gets called.
        /// </summary>
        private void RaiseEvent<T>(EventHandler<T> eventHandler, T eventArgs) where T : EventArgs
        {
            if (eventHandler != null)
            {
                eventHandler(this, eventArgs);
            }
        }
    }
}
