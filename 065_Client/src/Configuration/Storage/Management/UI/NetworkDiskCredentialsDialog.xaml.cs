using System.Windows;
using Client.Common.RenderWindow;

namespace Client.Configuration.Storage.Management.UI;

public partial class NetworkDiskCredentialsDialog : ChromeWindow
{
    /// <summary>
    /// The layout and bindings come from the matching XAML file.
    /// </summary>
    public NetworkDiskCredentialsDialog()
    {
        InitializeComponent();
    }
}
