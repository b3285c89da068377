/*
 * Exposes the modal background service's visibility to a view. The constructor subscribes to the
 * service's change event, and each change calls NotifyAllPropertiesChanged. IsBackgroundVisible
 * stores nothing and reads the service on every get.
 */
using System;
using Telvonex.UI.Mvvm;

namespace Client.Application.ModalBackground.Private
{
    public class ModalBackgroundControlViewModel : ViewModelBase, IModalBackgroundControlViewModel
    {
        private readonly IModalBackgroundService modalBackgroundService;
        public ModalBackgroundControlViewModel(IModalBackgroundService modalBackgroundService)
        {
            this.modalBackgroundService = modalBackgroundService;
            modalBackgroundService.BackgroundVisibilityChanged += OnBackgroundVisibilityChanged;
        }

        public bool IsBackgroundVisible
        {
            get { return modalBackgroundService.IsBackgroundVisible; }
        }

        private void OnBackgroundVisibilityChanged(object sender, EventArgs e)
        {
            NotifyAllPropertiesChanged();
        }
    }
}
