/*
 * Wraps a RuleDto, or just a display name, as a selectable list row. It exposes a natural-sort key
 * built from the name and an IsSelected flag. The name is the only value that filtering matches
 * against.
 */
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls.NaturalSorting;
using WindowsClientApi.Services.RuleHandling;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions;

public class SelectableRuleViewModel : ViewModelBase, IFilterable
{
    public SelectableRuleViewModel(RuleDto rule)
    {
        Rule = rule;
        Name = rule.Name;
        this.SortableName = new ComparableName(this.Name);
    }

    /// <summary>
    /// Builds a row with a name only; Rule stays null for rows created this way.
    /// </summary>
    public SelectableRuleViewModel(string name)
    {
        Name = name;
        this.SortableName = new ComparableName(this.Name);
    }

    public RuleDto Rule { get; }
    public string Name { get; }
    public ComparableName SortableName { get; }

    public bool IsSelected
    {
        get => Get<bool>();
        set => Set(value);
    }

    public object[] GetFilterableObjects()
    {
        return new object[]
        {
            Name
        };
    }
}
