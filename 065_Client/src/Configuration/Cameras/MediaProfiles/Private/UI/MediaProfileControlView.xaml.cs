/*
 * Code-behind for the media profile control view, loading its XAML markup.
 */
using System.Windows.Controls;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI;

public partial class MediaProfileControlView : UserControl
{
    public MediaProfileControlView()
    {
        InitializeComponent();
    }
}
