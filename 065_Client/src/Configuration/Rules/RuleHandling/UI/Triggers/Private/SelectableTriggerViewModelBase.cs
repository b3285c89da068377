/*
 * Base class for a trigger option in the rule editor. It holds display text fixed at construction
 * and bindable state for status, enabled, visible, loading and error. InitializeAsync runs a
 * subclass's InitializeInternalAsync at most once at a time, copying the parent rule's ServerId
 * first and marking the option initialized only when no error message is left. Subclasses can
 * report failure either by setting ErrorMessage or by throwing; exceptions that the filter does
 * not treat as fatal are logged and turned into a default message. Building and checking the
 * trigger model is left to each subclass's TryGetAndValidateAsync.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Core.Extensions;
using Telvonex.UI.Mvvm;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private
{
    internal abstract class SelectableTriggerViewModelBase : ViewModelBase, ISelectableTriggerViewModel
    {
        /// <summary>
        /// Publicly settable, but InitializeAsync overwrites it with the parent rule's server.
        /// </summary>
        public ServerId ServerId { get; set; }
        public TriggerType TriggerType { get; }
        public string Name { get; }

        /// <summary>
        /// Unlike the other display values, subclasses may replace the tooltip after construction.
        /// </summary>
        public string Tooltip { get; protected set; }
        public string AutomationId { get; }
        public string HelpTopic { get; }
        public string TelemetryName { get; }
        public string Description { get; }

        public string TriggerStatus
        {
            get => Get<string>();
            protected set => Set(value);
        }

        public bool IsTriggerStatusVisible
        {
            get => Get<bool>();
            protected set => Set(value);
        }

        public bool IsEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsVisible
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsLoading
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool IsInitialized
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public string ErrorMessage
        {
            get => Get<string>();
            protected set => Set(value);
        }

        public string LoadingMessage
        {
            get => Get<string>();
            protected set => Set(value);
        }

        protected SelectableTriggerViewModelBase(string name, string tooltip, string description, TriggerType triggerType, string automationId, string telemetryName, string helpTopic)
        {
            TriggerType = triggerType;
            AutomationId = automationId;
            Name = name;
            Tooltip = tooltip;
            TelemetryName = telemetryName;
            Description = description;
            HelpTopic = helpTopic;
            // Options start enabled and visible, and callers may switch either off afterwards.
            IsEnabled = true;
            IsVisible = true;
        }

        public abstract Task<(bool IsValid, TriggerModel Trigger)> TryGetAndValidateAsync(AggregatedRuleModel parentRule,
                                                                                          IEnumerable<
                                                                                              DeviceTriggerCapabilitiesDto>
                                                                                              deviceCapabilities,
                                                                                          IEnumerable<
                                                                                              CameraTriggerCapabilitiesDto>
                                                                                              cameraCapabilities);

        /// <summary>
        /// Does nothing unless a subclass overrides it.
        /// </summary>
        public virtual void Refresh(AggregatedRuleModel rule,
                                    TriggerModel modelToEdit,
                                    IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities,
                                    IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities)
        {
        }

        public async Task InitializeAsync(AggregatedRuleModel parentRule,
                                          TriggerModel modelToEdit,
                                          IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities,
                                          IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities)
        {
            // IsLoading is set before the await, so a second call made while the first is still
            // running returns here at once. A failed run leaves IsInitialized false, so the option
            // can be initialized again later.
            if (IsInitialized || IsLoading)
            {
                return;
            }
            
            try
            {
                IsLoading = true;
                LoadingMessage = Properties.Resources.ActionRules_AddTriggerOrAction_Loading;
                // Clearing any error from an earlier failed run makes the check after the await
                // reflect only this run.
                ErrorMessage = null;
                // Set before the subclass runs so that it can filter its data by server.
                ServerId = parentRule.ServerId;
                await InitializeInternalAsync(parentRule, modelToEdit, deviceCapabilities, cameraCapabilities);
                // A subclass can fail without throwing by setting ErrorMessage; for example, a
                // message of "no cameras" leaves IsInitialized false.
                IsInitialized = string.IsNullOrEmpty(ErrorMessage);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // A specific message set by the subclass before it threw is kept; the default
                // message, formatted with the trigger Name, is used only when none was set.
                if (string.IsNullOrEmpty(ErrorMessage))
                {
                    ErrorMessage = string.Format(
                                                 System.Globalization.CultureInfo.InvariantCulture,
                                                 Client.Properties.Resources.SelectableTriggerViewModelBase_DefaultErrorMessage,
                                                 Name);
                }

                Log.Warn("Failed to initialize {0} trigger: {1}", Name, e);
            }
            finally
            {
                // Runs on success, on a handled exception and on a fatal one alike, so a later
                // call is never blocked by a stale loading flag.
                IsLoading = false;
            }
        }
        
        protected abstract Task InitializeInternalAsync(AggregatedRuleModel parentRule, TriggerModel modelToEdit, IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities, IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities);
    }
}
