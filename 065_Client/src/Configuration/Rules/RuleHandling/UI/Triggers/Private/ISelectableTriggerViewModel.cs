/*
 * Describes one selectable trigger in the rule editor, mirroring the action counterpart but taking
 * separate device and camera trigger capabilities. It exposes display text, status, enablement and
 * loading state, and the calls that initialize, validate and refresh it against a rule.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private;

using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Triggers;
using Telvonex.UI.Mvvm;
using Telvonex.ClientCommunication.Servers;
using System.ComponentModel;

public interface ISelectableTriggerViewModel : IViewModelBase, INotifyPropertyChanged
{
    ServerId ServerId { get; set; }
    TriggerType TriggerType { get; }

    string Name { get; }
    string Tooltip { get; }
    string TelemetryName { get; }
    string AutomationId { get; }
    string HelpTopic { get; }

    string Description { get; }
    string TriggerStatus { get; }
    bool IsTriggerStatusVisible { get; }

    bool IsEnabled { get; }
    bool IsVisible { get; }

    bool IsLoading { get; }
    bool IsInitialized { get; }

    string? ErrorMessage { get; }
    string? LoadingMessage { get; }

    /// <summary>
    /// modelToEdit is nullable here, so initialization may run without an existing trigger.
    /// </summary>
    Task InitializeAsync(AggregatedRuleModel rule, TriggerModel? modelToEdit, IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities, IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities);
    /// <summary>
    /// When IsValid is false, the returned trigger is not to be saved.
    /// </summary>
    Task<(bool IsValid, TriggerModel Trigger)> TryGetAndValidateAsync(AggregatedRuleModel rule, IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities, IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities);

    /// <summary>
    /// Unlike InitializeAsync, Refresh requires a non-null trigger model along with both capability
    /// lists.
    /// </summary>
    void Refresh(AggregatedRuleModel rule, TriggerModel modelToEdit, IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities, IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities);
}
