/*
 * Shares the exclusive-listening state among camera view button controls. Controls call Notify
 * with their new state and can Unregister. A change event and IsExclusivelyListeningToActive
 * report the current state.
 */
using System;
using Client.Common.UI.Controls.CameraViewButtons;

namespace Client.Views.Cameras
{
    public interface IExclusivelyListeningNotificationService
    {
        event EventHandler<ExclusivelyListeningToEventArgs> StateOfExclusivelyListeningToChanged;

        bool IsExclusivelyListeningToActive { get; }
        void Unregister(ICameraViewButtonControlViewModel view);

        void Notify(ICameraViewButtonControlViewModel sender, bool exclusivelyListeningTo);
    }
}
