/*
 * Code-behind for the map tab view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Client.Views.Add.Map.Private
{
    public partial class AddMapTabView : UserControl
    {
        public AddMapTabView()
        {
            InitializeComponent();
        }
    }
}
