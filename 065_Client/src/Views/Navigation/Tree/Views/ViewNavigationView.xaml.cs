/*
 * Code-behind for the view navigation tree that only loads its markup.
 */
using System.Windows.Controls;

namespace Client.Views.Navigation.Tree.Views
{
    public partial class ViewNavigationView
    {
        public ViewNavigationView()
        {
            InitializeComponent();
        }
    }
}
