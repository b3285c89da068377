/*
 * Code-behind for the new-or-existing wizard page; it only loads the XAML layout.
 */
using System.Windows.Controls;

namespace Client.Configuration.Rules.ManualTriggerWizard.Private
{
    /// <summary>
    /// Interaction logic for NewOrExistingControl.xaml
    /// </summary>
    public partial class NewOrExistingControl : UserControl
    {
        public NewOrExistingControl()
        {
            InitializeComponent();
        }
    }
}
