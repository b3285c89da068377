/*
 * Code-behind for the database settings view; its constructor only loads the XAML-defined layout.
 */
namespace ServiceControl.UI.Database
{
    using System.Windows.Controls;
    using ServiceControl.UI.Commands;

    /// <summary>
    /// Interaction logic for DatabaseControl.xaml
    /// </summary>
    public partial class DatabaseControl : UserControl
    {
        public DatabaseControl()
        {
            InitializeComponent();
        }
    }
}
