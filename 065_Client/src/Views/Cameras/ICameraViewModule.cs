using System;
using System.Collections.Generic;
using System.ComponentModel;
using Telvonex.Core.Threading;
using Client.Common.UI;
using Client.Common.UI.Controls.Streaming.CameraStream;

namespace Client.Views.Cameras
{
    /// <summary>
    /// Common camera stream component module. Deriving from ICameraStreamModule we inherit the structure to add code on several stages of re/set, play and stop processes.
    /// </summary>
    public interface ICameraViewModule : ICameraStreamModule, INotifyPropertyChanged
    {
        event EventHandler<EventArgs<bool>> SelectionRequested;

        event EventHandler<EventArgs<IReadOnlyList<MenuItemViewModel>>> MenuItemsUpdated;

        /// <summary>
        /// A function to determine if the view model is currently presented in a visible container.
        /// </summary>
        Func<bool> IsInContainer { get; set; }
    }
}
