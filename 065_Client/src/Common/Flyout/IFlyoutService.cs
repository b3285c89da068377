/*
 * Flyout close requests, optionally forced, reach subscribers through an event.
 */
using System;

namespace Client.Common.Flyout
{
    public interface IFlyoutService
    {
        void RequestCloseFlyout(bool force = false);

        event EventHandler<EventArgs> CloseFlyoutRequested;
    }
}
