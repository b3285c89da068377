/*
 * Holds the shared state of a selectable rule action and runs its guarded, one-time
 * initialization. The constructor fixes the descriptive texts, while the status, error, loading
 * and flag properties are read and written through the base view model's Get and Set.
 * InitializeAsync is the public entry point. It blocks re-entry, marks loading, copies the rule's
 * server id, and then calls the InitializeInternalAsync hook that inheritors implement. Success is
 * judged by whether ErrorMessage is still empty afterwards, so an inheritor can fail either by
 * setting that message or by throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private;

/// <summary>
/// The common functionality between all <see cref="ISelectableActionViewModel" />
/// </summary>
internal abstract class SelectableActionViewModelBase : ViewModelBase, ISelectableActionViewModel
{
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="name"><see cref="ISelectableActionViewModel.Name"/></param>
    /// <param name="tooltip"><see cref="ISelectableActionViewModel.Tooltip"/></param>
    /// <param name="description"><see cref="ISelectableActionViewModel.Description"/></param>
    /// <param name="actionType"><see cref="ISelectableActionViewModel.ActionType"/></param>
    /// <param name="automationId"><see cref="ISelectableActionViewModel.AutomationId"/></param>
    /// <param name="telemetryName"><see cref="ISelectableActionViewModel.TelemetryName"/></param>
    /// <param name="helpTopic"><see cref="ISelectableActionViewModel.HelpTopic"/></param>
    protected SelectableActionViewModelBase(string name,
                                            string tooltip,
                                            string description,
                                            ActionType actionType,
                                            string automationId,
                                            string telemetryName,
                                            string helpTopic)
    {
        ActionType = actionType;
        AutomationId = automationId;
        Name = name;
        Tooltip = tooltip;
        TelemetryName = telemetryName;
        Description = description;
        HelpTopic = helpTopic;
        // Only these two flags are set to true here; every other flag keeps whatever Get returns
        // before its first Set.
        IsEnabled = true;
        IsVisible = true;
    }

    /// <inheritdoc cref="ISelectableActionViewModel.ServerId" />
    public ServerId ServerId { get; set; }

    /// <inheritdoc cref="ISelectableActionViewModel.ActionType" />
    public ActionType ActionType { get; }

    /// <inheritdoc cref="ISelectableActionViewModel.Name" />
    public string Name { get; }

    /// <inheritdoc cref="ISelectableActionViewModel.Tooltip" />
    public string Tooltip { get; protected set; }

    /// <inheritdoc cref="ISelectableActionViewModel.AutomationId" />
    public string AutomationId { get; }

    /// <inheritdoc cref="ISelectableActionViewModel.HelpTopic" />
    public string HelpTopic { get; }

    /// <inheritdoc cref="ISelectableActionViewModel.TelemetryName" />
    public string TelemetryName { get; }

    /// <inheritdoc cref="ISelectableActionViewModel.Description" />
    public string Description { get; }

    /// <inheritdoc cref="ISelectableActionViewModel.ActionStatus" />
    public string ActionStatus
    {
        get => Get<string>();
        protected set => Set(value);
    }

    /// <inheritdoc cref="ISelectableActionViewModel.IsActionStatusVisible" />
    public bool IsActionStatusVisible
    {
        get => Get<bool>();
        protected set => Set(value);
    }

    /// <inheritdoc cref="ISelectableActionViewModel.IsEnabled" />
    public bool IsEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <inheritdoc cref="ISelectableActionViewModel.IsVisible" />
    public bool IsVisible
    {
        get => Get<bool>();
        set => Set(value);
    }
    
    /// <inheritdoc cref="ISelectableActionViewModel.IsLoading" />
    public bool IsLoading
    {
        get => Get<bool>();
        private set => Set(value);
    }

    /// <inheritdoc cref="ISelectableActionViewModel.IsInitialized" />
    public bool IsInitialized
    {
        get => Get<bool>();
        private set => Set(value);
    }
    
    /// <inheritdoc cref="ISelectableActionViewModel.ErrorMessage" />
    public string ErrorMessage
    {
        get => Get<string>();
        protected set => Set(value);
    }
    
    /// <inheritdoc cref="ISelectableActionViewModel.LoadingMessage" />
    public string LoadingMessage
    {
        get => Get<string>();
        protected set => Set(value);
    }

    /// <inheritdoc cref="ISelectableActionViewModel.TryGetAndValidateAsync" />
    public abstract Task<(bool IsValid, ActionModel ActionModel)> TryGetAndValidateAsync(
        AggregatedRuleModel parentRule,
        IEnumerable<DeviceActionCapabilitiesDto> capabilities);

    /// <inheritdoc cref="ISelectableActionViewModel.Refresh" />
    public virtual void Refresh(AggregatedRuleModel rule, IEnumerable<DeviceActionCapabilitiesDto> capabilities)
    {
    }

    /// <inheritdoc cref="ISelectableActionViewModel.InitializeAsync" />
    public async Task InitializeAsync(AggregatedRuleModel parentRule,
                                      ActionModel? modelToEdit,
                                      IEnumerable<DeviceActionCapabilitiesDto> capabilities,
                                      int? defaultSelectedCameraId)
    {
        // A second call made while the first is still loading returns at once without waiting for
        // it. A call made after success does nothing, so initialization runs at most once per
        // instance unless it failed.
        if (IsInitialized || IsLoading)
        {
            return;
        }

        try
        {
            IsLoading = true;
            LoadingMessage = Resources.ActionRules_AddTriggerOrAction_Loading;
            // Clearing the previous error means the check after the hook reflects only this
            // attempt, which lets a failed instance retry.
            ErrorMessage = null;

            // The server id is copied before the hook runs, so inheritors can already rely on it
            // during their own initialization.
            ServerId = parentRule.ServerId;
            await InitializeInternalAsync(parentRule, modelToEdit, capabilities, defaultSelectedCameraId);
            // The hook can report failure without throwing by setting ErrorMessage. For example,
            // if it sets a message, IsInitialized stays false and a later call runs the whole
            // sequence again.
            IsInitialized = string.IsNullOrEmpty(ErrorMessage);
        }
        catch (Exception ex) when (ExceptionExtensions.IsNotFatal(ex))
        {
            // A message that the inheritor set before throwing is kept; only an empty one is
            // replaced by the generic text formatted with Name.
            if (string.IsNullOrEmpty(ErrorMessage))
            {
                ErrorMessage =
                    string.Format(CultureInfo.InvariantCulture,
                                  Resources.SelectableActionViewModelBase_DefaultErrorMessage,
                                  Name);
            }

            // The exception is logged and swallowed, so callers learn of the failure only through
            // ErrorMessage and IsInitialized, never through the returned task.
            Log.Warn("Failed to initialize {0} action: {1}", Name, ex);
        }
        finally
        {
            // This runs on success, on a reported error and on a caught exception alike. Without
            // it, the re-entry guard would block every later call.
            IsLoading = false;
        }
    }

    /// <summary>
    /// This is the inheritor's step, called once per attempt while IsLoading is true. It signals
    /// failure by setting ErrorMessage or by throwing.
    /// </summary>
    protected abstract Task InitializeInternalAsync(AggregatedRuleModel parentRule,
                                                    ActionModel modelToEdit,
                                                    IEnumerable<DeviceActionCapabilitiesDto> capabilities,
                                                    int? defaultSelectedCameraId);
}
