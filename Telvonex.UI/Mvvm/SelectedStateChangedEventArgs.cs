namespace Telvonex.UI.Mvvm
{
    using System;

    /// <summary>
    /// The new selection state of a selectable item.
    /// </summary>
    public class SelectedStateChangedEventArgs : EventArgs
    {
        public SelectedStateChangedEventArgs(bool isSelected)
        {
            IsSelected = isSelected;
        }

        public bool IsSelected { get; }
    }
}
