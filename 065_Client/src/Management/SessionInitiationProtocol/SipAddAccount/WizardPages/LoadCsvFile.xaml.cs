/*
 * Code-behind for the CSV loading page view, whose labels, commands, file path and result messages
 * come from LoadCsvFileViewModel.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Management.SessionInitiationProtocol.SipAddAccount.WizardPages
{
    /// <summary>
    /// Interaction logic for LoadCsvFile.xaml
    /// </summary>
    public partial class LoadCsvFile : UserControl
    {
        public LoadCsvFile()
        {
            this.InitializeComponent();
        }
    }
}
