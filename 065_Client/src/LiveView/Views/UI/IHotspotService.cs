/*
 * Pairs a method that requests setting a hotspot with an event for set-hotspot requests.
 */
using System;

namespace Client.LiveView.Views.UI
{
    public interface IHotspotService
    {
        event EventHandler<SetHotspotEventArgs> SetHotspotRequested;

        bool RequestSetHotspot(IViewFrameViewModel viewFrameViewModel);
    }
}
