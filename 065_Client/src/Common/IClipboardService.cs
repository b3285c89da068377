namespace Client.Common
{
    /// <summary>
    /// Wraps clipboard access.
    /// </summary>
    public interface IClipboardService
    {
        void SetText(string value);

        /// <summary>
        /// False when the clipboard could not be opened.
        /// </summary>
        bool TrySetText(string value);
    }
}
