/*
 * Code-behind for a UserControl whose constructor only loads its XAML content.
 */
using System.Windows.Controls;

namespace Client.Views.Navigation.Playback.Private.BodywornMetadata
{
    public partial class BodywornMetadataControlView : UserControl
    {
        public BodywornMetadataControlView()
        {
            InitializeComponent();
        }
    }
}
