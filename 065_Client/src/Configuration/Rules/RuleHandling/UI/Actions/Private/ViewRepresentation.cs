using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls.NaturalSorting;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private;

/// <summary>
/// Representation of an entity to be selectable in our UI.
/// </summary>
internal class ViewRepresentation : Notifier
{
    /// <summary>
    /// Id that is used in our initiate call.
    /// </summary>
    public int Id { get => Get<int>(); set => Set(value); }
    
    /// <summary>
    /// The rule that is selectable to be raised, activated or deactivated
    /// </summary>
    public ComparableName SortableName { get => Get<ComparableName>(); set => Set(value); }

    /// <summary>
    /// Plain display text. SortableName is the value used for ordering, so the two can differ.
    /// </summary>
    public string Name { get => Get<string>(); set => Set(value); }
}
