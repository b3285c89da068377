/*
 * Code-behind for the CSV column-selection page; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Management.DeviceCredentials.Provide.Private.Wizard.CsvColumnSelect
{
    internal partial class CsvColumnSelect : UserControl
    {
        public CsvColumnSelect()
        {
            InitializeComponent();
        }
    }
}
