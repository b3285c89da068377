/*
 * Code-behind for the CSV-to-device mapping view; it loads its XAML and passes size changes on to
 * the view model.
 */
using System.Windows.Controls;

namespace Client.Management.SessionInitiationProtocol.SipSettings.WizardPages
{
    public partial class CsvToDeviceMapping : UserControl
    {
        public CsvToDeviceMapping()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Does nothing when the DataContext is not a CsvToDeviceMappingViewModel, for example
        /// before binding.
        /// </summary>
        private void OnSizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            (DataContext as CsvToDeviceMappingViewModel)?.OnSizeChanged(e);
        }
    }
}
