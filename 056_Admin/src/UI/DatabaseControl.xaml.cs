/*
 * Code-behind that builds the database control and sets the run button caption from localized
 * resources.
 */
using Admin.Properties;

namespace Admin.UI
{
    /// <summary>
    /// Interaction logic for DatabaseControl.xaml
    /// </summary>
    public partial class DatabaseControl
    {
        public DatabaseControl()
        {
            InitializeComponent();

            RunButton.Content = Admin.Properties.Resources.Database_Run;
        }
    }
}
