/*
 * Code-behind for the video redaction tab; the constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Client.Recordings.VideoRedaction.Private
{
    public partial class VideoRedactionTabView : UserControl
    {
        public VideoRedactionTabView()
        {
            InitializeComponent();
        }
    }
}
