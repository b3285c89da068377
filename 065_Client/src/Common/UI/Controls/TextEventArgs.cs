using System;

namespace Client.Common.UI.Controls
{
    /// <summary>
    /// Carries the new text of a <see cref="SearchControl"/>.
    /// </summary>
    public class TextEventArgs : EventArgs
    {
        public TextEventArgs(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}
