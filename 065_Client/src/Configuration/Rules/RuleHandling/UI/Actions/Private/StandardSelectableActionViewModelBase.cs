using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private;

/// <summary>
/// Base view model for selectable actions that in the initializing process use services, that inheritors are required to call
/// </summary>
internal abstract class
    StandardSelectableActionViewModelBase :
    SelectableActionViewModelBase, IStandardSelectableActionViewModel
{
    /// <summary>
    /// C'tor
    /// </summary>
    /// <param name="name"><see cref="ISelectableActionViewModel.Name"/></param>
    /// <param name="tooltip"><see cref="ISelectableActionViewModel.Tooltip"/></param>
    /// <param name="description"><see cref="ISelectableActionViewModel.Description"/></param>
    /// <param name="actionType"><see cref="ISelectableActionViewModel.ActionType"/></param>
    /// <param name="automationId"><see cref="ISelectableActionViewModel.AutomationId"/></param>
    /// <param name="telemetryName"><see cref="ISelectableActionViewModel.TelemetryName"/></param>
    /// <param name="helpTopic"><see cref="ISelectableActionViewModel.HelpTopic"/></param>
    protected StandardSelectableActionViewModelBase(
        string name,
        string tooltip,
        string description,
        ActionType actionType,
        string automationId,
        string telemetryName,
        string helpTopic)
        : base(name,
               tooltip,
               description,
               actionType,
               automationId,
               telemetryName,
               helpTopic) { }
}
