/*
 * Raises SetHotspotRequested with the given view frame and returns whether a listener marked the
 * request handled.
 */
using System;
using Telvonex.Core.DependencyInjection;
using Client.LiveView.Views.UI;

namespace Client.LiveView.Views.Private.UI
{
    [SingleInstance]
    class HotspotService : IHotspotService
    {
        public event EventHandler<SetHotspotEventArgs> SetHotspotRequested;

        public bool RequestSetHotspot(
            IViewFrameViewModel viewFrameViewModel)
        {
            return this.OnSetHotspotRequested(viewFrameViewModel);
        }

        protected bool OnSetHotspotRequested(
            IViewFrameViewModel viewFrameViewModel)
        {
            var eventArgs = new SetHotspotEventArgs(viewFrameViewModel);

            // With no subscribers nothing runs, and the args keep their initial IsHandled value.
            this.RaiseEvent(this.SetHotspotRequested, eventArgs);

            // Handlers answer through the shared args object, so this reads what they set.
            return eventArgs.IsHandled;
        }

        private void RaiseEvent<T>(EventHandler<T> eventHandler, T eventArgs) where T : EventArgs
        {
            // An event with no subscribers is a null delegate, and invoking it would throw.
            if (eventHandler != null)
            {
                eventHandler(this, eventArgs);
            }
        }
    }
}
