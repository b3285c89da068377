/*
 * Declares hotspot handling: UpdateHotspot takes a view, and HotSpotUpdated reports the change.
 */
using System;

namespace Client.Views.Navigation
{
    public interface IHotSpotService
    {
        event EventHandler<HotSpotEventArgs> HotSpotUpdated;

        void UpdateHotspot( ViewBase viewModel );
    }
}
