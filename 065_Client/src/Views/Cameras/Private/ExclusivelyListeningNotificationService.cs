/*
 * Tracks which single view owns exclusive listening and broadcasts each on or off change to
 * subscribers, passing the view that caused it as the event sender.
 */
using System;
using System.Windows;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Client.Common.UI.Controls.CameraViewButtons;
using Client.Common.UI.Controls.Streaming.CameraStream;


namespace Client.Views.Cameras.Private
{
    [SingleInstance]
    internal class ExclusivelyListeningNotificationService : IExclusivelyListeningNotificationService
    {
        public event EventHandler<ExclusivelyListeningToEventArgs> StateOfExclusivelyListeningToChanged;

        public bool IsExclusivelyListeningToActive { get; set; }

        private ICameraViewButtonControlViewModel viewExclusivelyListenedToOwner;

        public void Unregister(ICameraViewButtonControlViewModel view)
        {
            // Leaving turns listening off only when the departing view is the current owner; other
            // views unregister silently.
            if (this.viewExclusivelyListenedToOwner == view)
            {
                Notify(view, false);
            }
        }

        public void Notify(ICameraViewButtonControlViewModel sender, bool exclusivelyListeningTo)
        {
            this.IsExclusivelyListeningToActive = exclusivelyListeningTo;
            // Turning listening off clears the owner whichever view sends it, and the event is
            // raised even when the state is unchanged.
            this.viewExclusivelyListenedToOwner = exclusivelyListeningTo ? sender : null;
            this.StateOfExclusivelyListeningToChanged?.Invoke(sender, new ExclusivelyListeningToEventArgs(exclusivelyListeningTo));
        }
    }
}
