using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls.NaturalSorting;
using WindowsClientApi.Services.RuleHandling;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.ArmDisarm
{
    /// <summary>
    /// ViewModel of a rule that only represents the rule to allow selecting multiple rules.
    /// </summary>
    public class SelectableRuleViewModel : ViewModelBase, IFilterable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectableRuleViewModel"/> class.
        /// </summary>
        /// <param name="rule">The rule to be wrapped.</param>
        public SelectableRuleViewModel(RuleDto rule)
        {
            // Name assumes the rule has a name; the null-forgiving operator makes no check for it.
            Rule = rule;
            Name = rule.Name!;
            SortableName = new ComparableName(Name);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectableRuleViewModel"/> class.
        /// </summary>
        /// <param name="name">The name of the rule.</param>
        public SelectableRuleViewModel(string name)
        {
            // This constructor leaves Rule null, so it suits placeholder entries that stand for no
            // real rule.
            Name = name;
            SortableName = new ComparableName(Name);
        }

        /// <summary>
        /// Gets the rule that is wrapped by this view model. It may be null in some cases like for <see cref="MultipleRulesSelectedViewModel"/>.
        /// </summary>
        public RuleDto? Rule { get; }

        /// <summary>
        /// Gets the name of the rule. E.g. Rule 1.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the sortable name of the rule.
        /// </summary>
        public ComparableName SortableName { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the rule is currently selected.
        /// </summary>
        public bool IsSelected
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <inheritdoc />
        public object[] GetFilterableObjects()
        {
            // Filtering matches on the display name only.
            return new object[] { Name };
        }
    }
}
