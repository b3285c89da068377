/*
 * Code-behind whose constructor only loads the window's XAML-defined content.
 */
namespace ServiceControl.UI.UpgradeProgress
{
    using System.Windows;

    public partial class UpgradeProgressWindow
    {
        public UpgradeProgressWindow()
        {
            this.InitializeComponent();
        }
    }
}
