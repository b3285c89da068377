namespace Client.Common.UI.Controls
{
    using System;

    /// <summary>
    /// The display was turned on or off (or only its state was told again).
    /// </summary>
    public class DisplayStateEventArgs : EventArgs
    {
        public DisplayStateEventArgs(bool isDisplayVisible, bool hasVisibilityChanged)
        {
            IsDisplayVisible = isDisplayVisible;
            HasVisibilityChanged = hasVisibilityChanged;
        }

        public bool IsDisplayVisible { get; }

        public bool HasVisibilityChanged { get; }
    }
}
