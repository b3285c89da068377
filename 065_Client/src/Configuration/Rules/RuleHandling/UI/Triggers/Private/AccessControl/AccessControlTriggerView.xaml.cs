using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.AccessControl
{
    /// <summary>
    /// Interaction logic for AccessControlTriggerView.xaml
    /// </summary>
    public partial class AccessControlTriggerView : UserControl
    {
        /// <summary>
        /// Constructor that initialize AccessControlTriggerView.
        /// </summary>
        public AccessControlTriggerView()
        {
            // Loads the XAML layout; all state is held in AccessControlTriggerViewModel.
            this.InitializeComponent();
        }
    }
}
