/*
 * Code-behind for the bodyworn metadata control; its constructor only loads the XAML-defined
 * content through InitializeComponent.
 */
using System.Windows.Controls;

namespace Client.Views.Tab.Playback.BodywornMetadata
{
    /// <summary>
    ///   Interaction logic for BodywornMetadataControlView.xaml
    /// </summary>
    public partial class BodywornMetadataControlView : UserControl
    {
        public BodywornMetadataControlView()
        {
            InitializeComponent();
        }
    }
}
