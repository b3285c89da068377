using System.Runtime.InteropServices;

namespace Telvonex.UI.Clipboard
{
    public class ClipboardService : IClipboardService
    {
        public void SetText(string text)
        {
            System.Windows.Clipboard.SetText(text ?? string.Empty);
        }

        public bool TrySetText(string text)
        {
            try
            {
                this.SetText(text);
                return true;
            }
            catch (COMException)
            {
                return false;
            }
        }
    }
}
