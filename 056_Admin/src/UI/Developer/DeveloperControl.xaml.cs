/*
 * Code-behind for a user control that only loads its XAML.
 */
using System.Windows.Controls;

namespace Admin.UI.Developer
{
    public partial class DeveloperControl : UserControl
    {
        public DeveloperControl()
        {
            InitializeComponent();
        }
    }
}
