namespace Client.Common
{
    /// <summary>
    /// Wraps clipboard access.
    /// </summary>
    public interface IClipboardService
    {
        void SetText(string value);
    }
}
