/*
 * Code-behind for the additional-settings page; it only loads the XAML layout.
 */
namespace Client.Management.RestorePoint.ReplaceWizard.SelectConfiguration.Additional
{
    using System.Windows.Controls;

    public partial class AdditionalSettingsControl : UserControl
    {
        public AdditionalSettingsControl()
        {
            InitializeComponent();
        }
    }
}
