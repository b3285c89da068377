using Client.Common.RenderWindow;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers
{
    /// <summary>
    /// Code-behind for the AddTriggerDialog.
    /// </summary>
    public partial class AddTriggerDialog : ChromeWindow
    {
        /// <summary>
        /// Initializes a new instance of the AddTriggerDialog.
        /// </summary>
        public AddTriggerDialog()
        {
            // This loads the XAML and assigns the TriggersList field, so it must run before that
            // field is used.
            InitializeComponent();
        }
    }
}
