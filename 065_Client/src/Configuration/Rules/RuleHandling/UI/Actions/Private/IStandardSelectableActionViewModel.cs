namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private;

/// <summary>
/// Marks the actions every rule editor offers (the component actions come from the server's components); the
/// container hands all of them to the select actions dialog.
/// </summary>
public interface IStandardSelectableActionViewModel : ISelectableActionViewModel
{
}
