/*
 * Code-behind for the restore point settings view that only loads its XAML-defined components.
 */
using System.Windows.Controls;

namespace Client.Configuration.SystemTab.Private.RestorePoint
{
    public partial class RestorePointSettingsControl : UserControl
    {
        public RestorePointSettingsControl()
        {
            InitializeComponent();
        }
    }
}
