/*
 * Code-behind for the existing-button wizard page; it only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace Client.Configuration.Rules.ManualTriggerWizard.Private
{
    /// <summary>
    /// Interaction logic for ExistingButtonControl.xaml
    /// </summary>
    public partial class ExistingButtonControl : UserControl
    {
        public ExistingButtonControl()
        {
            InitializeComponent();
        }
    }
}
