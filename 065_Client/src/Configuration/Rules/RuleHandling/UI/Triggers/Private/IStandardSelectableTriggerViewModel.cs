namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private;

/// <summary>
/// Marks the triggers every rule editor offers (the component triggers come from the server's components); the
/// container hands all of them to the select trigger dialog.
/// </summary>
public interface IStandardSelectableTriggerViewModel : ISelectableTriggerViewModel
{
}
