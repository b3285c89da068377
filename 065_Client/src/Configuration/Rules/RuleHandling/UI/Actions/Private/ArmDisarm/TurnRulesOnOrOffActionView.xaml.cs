using System.Windows;
using Client.Common.UI.Controls.NaturalSorting;
using Client.Properties;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.ArmDisarm
{
    /// <summary>
    /// Interaction logic for <see cref="TurnRulesOnOrOffActionView"/>.
    /// </summary>
    public partial class TurnRulesOnOrOffActionView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TurnRulesOnOrOffActionView"/> class.
        /// </summary>
        public TurnRulesOnOrOffActionView()
        {
            // Loads the XAML content of this control.
            InitializeComponent();
        }
    }
}
