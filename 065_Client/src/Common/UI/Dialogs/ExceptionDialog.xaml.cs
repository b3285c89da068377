/*
 * Shows an error notice whose title and texts come from the entry assembly's version info, and
 * reports through DialogResult whether the user ticked the restart box.
 */
using System.Globalization;
using System.Windows;
using Client.Common.RenderWindow;
using CA.Core.FileSystem;

namespace Client.Common.UI.Dialogs;

public partial class ExceptionDialog : ChromeWindow
{
    public ExceptionDialog(IFileVersionUtilities fileVersionUtilities)
    {
        this.InitializeComponent();

        IFileVersionInfo fileVersionInfo = fileVersionUtilities.GetInfoForEntryAssembly();
        this.Title = fileVersionInfo.FileDescription;
        // The XAML text is used as a format string, with the product name as argument 0.
        this.TextBoxDescription.Text = string.Format(CultureInfo.CurrentCulture, this.TextBoxDescription.Text, fileVersionInfo.ProductName);
        this.CheckBoxRestart.Content = string.Format(CultureInfo.CurrentCulture, this.CheckBoxRestart.Content.ToString(), fileVersionInfo.ProductName);
    }

    private void ButtonOK_Click(object sender, RoutedEventArgs e)
    {
        // IsChecked is a bool?, so an indeterminate checkbox returns null.
        this.DialogResult = this.CheckBoxRestart.IsChecked;
    }
}
