namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.ArmDisarm
{
    /// <summary>
    /// ViewModel for representing a special state indicating that multiple rules have been selected.
    /// </summary>
    public class MultipleRulesSelectedViewModel : SelectableRuleViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MultipleRulesSelectedViewModel"/> class.
        /// </summary>
        /// <param name="name">The name to display for this state.</param>
        public MultipleRulesSelectedViewModel(string name) : base(name)
        {
            // Starts with an empty list, so code reading it never has to handle null.
            SelectedRules = new List<SelectableRuleViewModel>();
        }

        /// <summary>
        /// Gets or sets the list of currently selected rules.
        /// </summary>
        public IList<SelectableRuleViewModel> SelectedRules { get; set; }
    }
}
