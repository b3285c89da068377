using System.Windows.Controls;

namespace Client.Common.UI.Controls.InfoBorder
{
    /// <summary>
    /// An information banner that shows the content it is given (the log-on credentials dialog puts its error text
    /// in one).
    /// </summary>
    public class InfoBorderControl : ContentControl
    {
    }
}
