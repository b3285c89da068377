/*
 * Code-behind for a ChromeWindow dialog that closes itself when the Enter key reaches its KeyDown
 * handler.
 */
using System.Windows;
using System.Windows.Input;
using Client.Common.RenderWindow;

namespace Client.Logs;

public partial class DetailsDialog : ChromeWindow
{
    public DetailsDialog()
    {
        InitializeComponent();
    }

    private void DetailsDialog_OnKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            Close();
        }
    }
}
