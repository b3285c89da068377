/*
 * Code-behind for a WPF user control that only loads its XAML content when constructed.
 */
namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Result
{
    using System.Windows.Controls;

    public partial class ResultView : UserControl
    {
        public ResultView()
        {
            InitializeComponent();
        }
    }
}
