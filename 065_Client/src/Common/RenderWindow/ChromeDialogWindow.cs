namespace Client.Common.RenderWindow
{
    using System.Windows;

    /// <summary>
    /// A dialog in the client's window chrome: centred on its owner, not in the task bar, sized to its content.
    /// </summary>
    public class ChromeDialogWindow : ChromeWindow
    {
        public ChromeDialogWindow()
        {
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            SizeToContent = SizeToContent.WidthAndHeight;
        }
    }
}
