/*
 * Exposes the background service's visibility to the view. It subscribes to the service's change
 * event in the constructor, and on each change it raises notifications for all properties.
 * IsBackgroundVisible has no backing field; it reads the service each time it is accessed.
 */
using System;
using Telvonex.UI.Mvvm;

namespace Client.Application.TelvonexBackground.Private
{
    /// <summary>
    /// ViewModel responsible for the background control.
    /// </summary>
    public class TelvonexBackgroundControlViewModel : ViewModelBase, ITelvonexBackgroundControlViewModel
    {
        private readonly ITelvonexBackgroundService telvonexBackgroundService;

        public TelvonexBackgroundControlViewModel(ITelvonexBackgroundService telvonexBackgroundService)
        {
            this.telvonexBackgroundService = telvonexBackgroundService;

            this.telvonexBackgroundService.BackgroundVisibilityChanged += OnBackgroundVisibilityChanged;
        }

        /// <summary>
        /// Gets whether the background is visible or not.
        /// </summary>
        public bool IsBackgroundVisible => this.telvonexBackgroundService.IsBackgroundVisible;

        /// <summary>
        /// All properties are notified because IsBackgroundVisible is computed and has no setter
        /// that would raise its own change.
        /// </summary>
        private void OnBackgroundVisibilityChanged(object sender, EventArgs e)
        {
            NotifyAllPropertiesChanged();
        }
    }
}
