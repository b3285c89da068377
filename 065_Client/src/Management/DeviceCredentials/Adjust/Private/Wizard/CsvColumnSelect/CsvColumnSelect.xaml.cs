/*
 * Code-behind of the CSV column selection view; its constructor only loads the layout defined in
 * XAML.
 */
using System.Windows.Controls;

namespace Client.Management.DeviceCredentials.Adjust.Private.Wizard.CsvColumnSelect
{
    /// <summary>
    /// Interaction logic for CsvColumnSelect.xaml
    /// </summary>
    internal partial class CsvColumnSelect : UserControl
    {
        public CsvColumnSelect()
        {
            InitializeComponent();
        }
    }
}
