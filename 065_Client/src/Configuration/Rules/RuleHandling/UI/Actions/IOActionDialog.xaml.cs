using Client.Configuration.Rules.RuleHandling.Data.Actions;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions
{
    /// <summary>
    /// The set output action of the older rule editor.
    /// </summary>
    public partial class IOActionDialog : ActionDialog
    {
        public IOActionDialog()
        {
            InitializeComponent();
        }

        public override ActionModel Action { get; set; }
    }
}
