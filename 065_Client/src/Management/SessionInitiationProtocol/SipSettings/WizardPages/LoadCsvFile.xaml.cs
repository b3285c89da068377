/*
 * Code-behind for the CSV file loading wizard page view; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Management.SessionInitiationProtocol.SipSettings.WizardPages
{
    public partial class LoadCsvFile : UserControl
    {
        public LoadCsvFile()
        {
            InitializeComponent();
        }
    }
}
