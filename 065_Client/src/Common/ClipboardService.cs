/*
 * Puts text on the Windows clipboard. TrySetText turns a COMException, raised when the clipboard
 * cannot be used, into false instead of throwing.
 */
using System.Windows;

namespace Client.Common
{
    public class ClipboardService : IClipboardService
    {
        public void SetText(string value)
        {
            Clipboard.SetText(value);
        }

        public bool TrySetText(string value)
        {
            try
            {
                SetText(value);
                return true;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                return false;
            }
        }
    }
}
