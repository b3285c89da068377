using System.Windows;

namespace Client.Common
{
    /// <summary>
    /// Puts plain text on the Windows clipboard.
    /// </summary>
    public class ClipboardService : IClipboardService
    {
        public void SetText(string value)
        {
            Clipboard.SetText(value);
        }
    }
}
