/*
 * Single shared service that raises CloseFlyoutRequested when asked. It skips the event when the
 * user settings mark the flyout as pinned and the caller did not pass force.
 */
using Telvonex.Core.DependencyInjection;
using Client.Application.Settings;
using System;

namespace Client.Common.Flyout.Private
{
    [SingleInstance]
    internal class FlyoutService : IFlyoutService
    {
        private readonly IGeneralUserSettings generalUserSettings;

        public FlyoutService(IGeneralUserSettings generalUserSettings)
        {
            this.generalUserSettings = generalUserSettings;
        }

        public event EventHandler<EventArgs> CloseFlyoutRequested;

        public void RequestCloseFlyout(bool force = false)
        {
            // Passing force as true closes even a pinned flyout; with no subscribers the request
            // does nothing.
            if (!force && this.generalUserSettings.IsFlyoutPinned)
            {
                return;
            }

            this.CloseFlyoutRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
