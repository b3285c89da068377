/*
 * Event data naming the frame model to make the hotspot; IsHandled starts false and handlers may
 * set it.
 */
using System;

namespace Client.LiveView.Views.UI
{
    public class SetHotspotEventArgs : EventArgs
    {
        public SetHotspotEventArgs(IViewFrameViewModel viewFrameViewModel)
        {
            this.ViewFrameViewModel = viewFrameViewModel;
        }

        public IViewFrameViewModel ViewFrameViewModel { get; private set; }

        public bool IsHandled { get; set; }
    }
}
