using System.Windows.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Always
{
    /// <summary>
    /// Interaction logic for AlwaysTriggerView.xaml.
    /// </summary>
    public partial class AlwaysTriggerView : UserControl
    {
        /// <summary>
        /// Constructor that initialize AlwaysTriggerView.
        /// </summary>
        public AlwaysTriggerView()
        {
            // Loads the XAML layout; the view gets its data only through binding.
            this.InitializeComponent();
        }
    }
}
