using System.Windows;

namespace Client.Management.RestorePoint.Private
{
    /// <summary>
    /// Interaction logic for RestorePointSettingsDialog.xaml
    /// </summary>
    public partial class RestorePointSettingsDialog : Window
    {
        public RestorePointSettingsDialog()
        {
            InitializeComponent();
        }
    }
}
