/*
 * Window of the device import wizard; its code only loads the XAML content.
 */
using Client.Common.RenderWindow;
using System.Windows;

namespace Client.Management.ExportImport.Internal.Import
{
    public partial class ImportDevicesWizardDialog : ChromeWindow
    {
        public ImportDevicesWizardDialog()
        {
            InitializeComponent();
        }
    }
}
