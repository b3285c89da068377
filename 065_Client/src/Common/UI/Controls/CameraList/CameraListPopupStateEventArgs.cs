/*
 * Carries the window that owns a camera list popup and whether it is open; both values are fixed
 * at construction.
 */
using System;
using System.Windows;

namespace Client.Common.UI.Controls.CameraList
{
    public class CameraListPopupStateEventArgs: EventArgs
    {
        public CameraListPopupStateEventArgs(Window owner, bool isOpen)
        {
            Owner = owner;
            IsOpen = isOpen;
        }

        public Window Owner { get; private set; }
        public bool IsOpen { get; private set; }
    }
}
