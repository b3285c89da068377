/*
 * Code-behind for the decoder action view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Decoder
{
    public partial class DecoderActionView : UserControl
    {
        public DecoderActionView()
        {
            InitializeComponent();
        }
    }
}
