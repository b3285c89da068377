/*
 * Code-behind for a WPF user control whose constructor only loads the XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Rules.Controls.AverageBitrate
{
    public partial class AverageBitrateControl : UserControl
    {
        public AverageBitrateControl()
        {
            InitializeComponent();
        }
    }
}
