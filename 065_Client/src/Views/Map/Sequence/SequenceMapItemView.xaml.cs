/*
 * Code-behind that only loads the XAML-defined sequence map item view.
 */
using System.Windows.Controls;

namespace Client.Views.Map.Sequence
{
    public partial class SequenceMapItemView : UserControl
    {
        public SequenceMapItemView()
        {
            InitializeComponent();
        }
    }
}
