/*
 * Describes one selectable action in the rule editor: its display text, status, enablement and
 * loading state, plus the initialize, validate and refresh calls that tie it to a rule and to
 * device action capabilities.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private;

using Client.Configuration.Rules.RuleHandling.Data.Actions;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Actions;
using Telvonex.UI.Mvvm;
using Telvonex.ClientCommunication.Servers;
using System.ComponentModel;

public interface ISelectableActionViewModel : IViewModelBase, INotifyPropertyChanged
{
    ServerId ServerId { get; set; }
    ActionType ActionType { get; }

    string Name { get; }
    string Tooltip { get; }
    string TelemetryName { get; }
    string AutomationId { get; }
    string HelpTopic { get; }

    string Description { get; }
    string ActionStatus { get; }
    bool IsActionStatusVisible { get; }

    bool IsEnabled { get; }
    bool IsVisible { get; }

    bool IsLoading { get; }
    bool IsInitialized { get; }

    string? ErrorMessage { get; }
    string? LoadingMessage { get; }

    /// <summary>
    /// Both modelToEdit and defaultSelectedCameraId are nullable, so callers may pass no existing
    /// action and no camera.
    /// </summary>
    Task InitializeAsync(AggregatedRuleModel rule, ActionModel? modelToEdit, IEnumerable<DeviceActionCapabilitiesDto> capabilities, int? defaultSelectedCameraId);
    /// <summary>
    /// When IsValid is false, the returned action is not to be saved.
    /// </summary>
    Task<(bool IsValid, ActionModel ActionModel)> TryGetAndValidateAsync(AggregatedRuleModel rule, IEnumerable<DeviceActionCapabilitiesDto> capabilities);

    /// <summary>
    /// Takes the same rule and capabilities as validation, but returns nothing.
    /// </summary>
    void Refresh(AggregatedRuleModel rule, IEnumerable<DeviceActionCapabilitiesDto> capabilities);
}
