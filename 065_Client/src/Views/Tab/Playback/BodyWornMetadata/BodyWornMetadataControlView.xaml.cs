/*
 * Code-behind for a user control whose constructor only loads its XAML-defined layout; it holds no
 * state or logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.Tab.Playback.BodyWornMetadata
{
    /// <summary>
    /// Interaction logic for BodyWornMetadataControlView.xaml
    /// </summary>
    public partial class BodyWornMetadataControlView : UserControl
    {
        public BodyWornMetadataControlView()
        {
            InitializeComponent();
        }
    }
}
