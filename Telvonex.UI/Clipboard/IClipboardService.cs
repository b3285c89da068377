namespace Telvonex.UI.Clipboard
{
    public interface IClipboardService
    {
        void SetText(string text);

        /// <summary>
        /// False when the clipboard is held by another program.
        /// </summary>
        bool TrySetText(string text);
    }
}
