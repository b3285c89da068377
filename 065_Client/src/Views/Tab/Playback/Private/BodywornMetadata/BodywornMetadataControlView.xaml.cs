/*
 * Code-behind whose only logic is the constructor's call to InitializeComponent, which loads the
 * control's XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

namespace Client.Views.Tab.Playback.Private.BodywornMetadata
{
    /// <summary>
    /// Interaction logic for BodywornMetadataControlView.xaml
    /// </summary>
    public partial class BodywornMetadataControlView : UserControl
    {
        public BodywornMetadataControlView()
        {
            this.InitializeComponent();
        }
    }
}
