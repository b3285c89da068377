/*
 * Code-behind for the body-worn metadata tooltip view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Client.Common.Cache.BodywornMetadata
{
    public partial class BodywornMetadataToolTipView : UserControl
    {
        public BodywornMetadataToolTipView()
        {
            InitializeComponent();
        }
    }
}
