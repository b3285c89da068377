/*
 * Represents several rules at once as a single selectable rule, and keeps them in a list that
 * starts empty.
 */
using System.Collections.Generic;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions
{
    public class MultipleRulesSelectedViewModel : SelectableRuleViewModel
    {
        public MultipleRulesSelectedViewModel(string name)
            : base(name)
        {
            SelectedRules = new List<SelectableRuleViewModel>();
        }

        public IList<SelectableRuleViewModel> SelectedRules { get; set; }
    }
}
