/*
 * Code-behind that only loads the XAML-defined status map item view.
 */
using System.Windows.Controls;

namespace Client.Views.Map.Status
{
    public partial class StatusMapItemView : UserControl
    {
        public StatusMapItemView()
        {
            InitializeComponent();
        }
    }
}
