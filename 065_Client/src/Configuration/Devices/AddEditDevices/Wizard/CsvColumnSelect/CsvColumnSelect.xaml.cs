using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Devices.AddEditDevices.Wizard.CsvColumnSelect
{
    /// <summary>
    /// Interaction logic for CsvColumnSelect.xaml
    /// </summary>
    public partial class CsvColumnSelect : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CsvColumnSelect"/> class.
        /// </summary>
        public CsvColumnSelect()
        {
            this.InitializeComponent();
        }
    }
}
