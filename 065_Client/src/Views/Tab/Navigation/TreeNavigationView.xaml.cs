using System.Windows.Controls;

namespace Client.Views.Tab.Navigation
{
    /// <summary>
    /// Interaction logic for TreeNavigationView.xaml
    /// </summary>
    public partial class TreeNavigationView : UserControl
    {
        public TreeNavigationView()
        {
            // Loads the XAML-defined tree view and the add-view button.
            InitializeComponent();
        }
    }
}
