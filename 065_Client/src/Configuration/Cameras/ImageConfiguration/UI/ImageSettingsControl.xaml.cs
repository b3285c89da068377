namespace Client.Configuration.Cameras.ImageConfiguration.UI;

using System.Windows;
using Telvonex.UI.Components.Controls;

/// <summary>
/// Interaction logic for ImageSettingsControl.xaml
/// </summary>
public partial class ImageSettingsControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ImageSettingsControl"/> class.
    /// </summary>
    public ImageSettingsControl()
    {
        // Data comes from the ImageSettingsControlViewModel the parent view sets as DataContext.
        this.InitializeComponent();
    }
}
