namespace Client.LiveView.WorkspaceLiveView.Private.Monitor
{
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// What callers use of <see cref="DpiService"/>.
    /// </summary>
    public interface IDpiService
    {
        Size GetDpi(Visual visual);

        Size GetDpi();
    }
}
