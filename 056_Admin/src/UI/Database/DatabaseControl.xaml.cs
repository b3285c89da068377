/*
 * Code-behind that only loads the control's XAML through InitializeComponent.
 */
namespace Admin.UI.Database
{
    using System.Windows.Controls;

    public partial class DatabaseControl : UserControl
    {
        public DatabaseControl()
        {
            InitializeComponent();
        }
    }
}
