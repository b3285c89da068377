/*
 * Edits a rule action that sets an output port to a chosen state. InitializeInternalAsync takes
 * the action being edited, or creates a new one that defaults to Low. It then loads the server's
 * enabled output ports sorted by name, picks the port matching the stored port id or else the
 * first port, and rebuilds the Low/High choices for that port. IOAction is the shared state that
 * SelectedIOState and SelectOutputPort read and write through, so a port change in the view
 * refreshes the state choices. TryGetAndValidateAsync hands back the model with a success flag and
 * shows a message when no ports exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using Client.Common.Telemetering;
using Client.Configuration.IO;
using Client.Configuration.IO.Data;
using Client.Configuration.IO.UI;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Properties;
using WindowsClientApi.DeviceHandling.IO;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.IO
{
    internal class IOActionViewModel : StandardSelectableActionViewModelBase
    {
        private readonly IIOPorts ioPorts;
        private readonly IDispatcherService dispatcherService;
        private readonly IViewService viewService;

        public IConcurrentObservableCollection<IOPortModel> Ports { get; } = new ConcurrentObservableCollection<IOPortModel>();

        public IConcurrentObservableCollection<IOStateRepresentation> Alternatives { get; } = new ConcurrentObservableCollection<IOStateRepresentation>();

        public IOActionModel? IOAction
        {
            get
            {
                return Get<IOActionModel>();
            }
            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Maps the model's NewState to the matching entry in Alternatives, so it yields null while
        /// Alternatives is empty, which happens when no port is chosen. The setter ignores null, so
        /// clearing the selection in the view leaves the stored state unchanged.
        /// </summary>
        public IOStateRepresentation? SelectedIOState
        {
            get
            {
                if (IOAction == null)
                {
                    return null;
                }
                return Alternatives.FirstOrDefault((IOStateRepresentation a) => a.State == IOAction.NewState);
            }
            set
            {
                if (IOAction != null && value != null)
                {
                    IOAction.NewState = value.State;
                    OnPropertyChanged("SelectedIOState");
                }
            }
        }

        public IOPortModel? SelectOutputPort
        {
            get
            {
                return IOAction!.Port;
            }
            // Storing the port first matters, because UpdateStatesList reads IOAction.Port to
            // rebuild or re-link the Low/High entries before the selection change is raised.
            set
            {
                IOAction!.Port = value;
                UpdateStatesList();
                OnPropertyChanged("SelectOutputPort");
            }
        }

        public IOActionViewModel(IIOPorts ioPorts, IDispatcherService dispatcherService, IViewService viewService)
            : base(Resources.SelectActionsDialog_SetOutput, Resources.SelectActionsDialog_SetOutput, Resources.SelectActionsDialog_IOActionDescription, ActionType.IOCommand, "set_output", UserInteractionTelemetryResources.SetOutput, "create-output-actions")
        {
            this.ioPorts = ioPorts;
            this.dispatcherService = dispatcherService;
            this.viewService = viewService;
        }

        /// <summary>
        /// The model is returned on every path, including failures; callers must read the flag and
        /// not rely on the model being null. The no-ports check is the only failure that shows a
        /// message box.
        /// </summary>
        public override Task<(bool, ActionModel)> TryGetAndValidateAsync(AggregatedRuleModel parentRule, IEnumerable<DeviceActionCapabilitiesDto> capabilities)
        {
            if (!Validate())
            {
                return Task.FromResult<(bool, ActionModel)>((false, IOAction));
            }
            if (!Ports.Any())
            {
                viewService.ShowMessageBoxWithTelemetry(this, Regex.Unescape(Resources.IOAction_NoPortsDefined), Name, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information, UserInteractionTelemetryResources.AddIoPortsToDefineIoAction);
                return Task.FromResult<(bool, ActionModel)>((false, IOAction));
            }
            return Task.FromResult<(bool, ActionModel)>((true, IOAction));
        }

        protected override async Task InitializeInternalAsync(AggregatedRuleModel? parentRule, ActionModel modelToEdit, IEnumerable<DeviceActionCapabilitiesDto> capabilities, int? defaultSelectedCameraId)
        {
            LoadingMessage = Resources.IOPorts_GetAll;
            // A new action starts with no port and no port id, and its state is Low, so the first
            // port picked later is shown with Low selected.
            IOAction = modelToEdit as IOActionModel ?? new IOActionModel(null, null, base.ServerId)
            {
                NewState = IOState.Low
            };
            // LoadPortsAsync already calls UpdateSelectedPort, which rebuilds the states, so the
            // next two calls repeat that work once the ports are in place.
            await LoadPortsAsync();
            UpdateStatesList();
            UpdateSelectedPort();
            OnPropertyChanged("SelectOutputPort");
        }

        protected override bool OnValidate()
        {
            // A timed pulse must have a length from 0 to 100 inclusive. For example, 100 passes
            // and 150 fails; untimed actions skip the check.
            return IOAction != null && Alternatives.Any() && Ports.Count() > 0 && (!IOAction.IsTimedPulse || (IOAction.PulseLength >= 0 && IOAction.PulseLength <= 100));
        }

        /// <summary>
        /// Handles three cases. With no port, the choices are emptied. When the list is empty, the
        /// Low and High entries are created for the port. Otherwise the existing entries are
        /// re-pointed at the new port, so the objects bound in the view stay the same.
        /// </summary>
        private void UpdateStatesList()
        {
            if (IOAction?.Port == null)
            {
                Alternatives.Clear();
            }
            else if (!Alternatives.Any())
            {
                Alternatives.AddRange(new IOStateRepresentation[2]
                {
                    new IOStateRepresentation(IOState.Low, IOAction.Port),
                    new IOStateRepresentation(IOState.High, IOAction.Port)
                });
            }
            else
            {
                foreach (IOStateRepresentation alternative in Alternatives)
                {
                    alternative.Port = IOAction.Port;
                }
            }
            OnPropertyChanged("SelectedIOState");
        }

        /// <summary>
        /// A stored PortId may match nothing if that port is no longer an enabled output, leaving
        /// Port null; the first listed port then stands in. With no ports at all, Port stays null
        /// and the state list is cleared.
        /// </summary>
        private void UpdateSelectedPort()
        {
            if (IOAction.PortId.HasValue)
            {
                IOAction.Port = Ports.FirstOrDefault((IOPortModel port) => port.Id == IOAction.PortId.Value);
            }
            if (IOAction.Port == null && Ports.Any())
            {
                IOAction.Port = Ports.First();
            }
            UpdateStatesList();
        }

        private async Task LoadPortsAsync()
        {
            try
            {
                // The list is cleared before the fetch, so a failed load leaves Ports empty rather
                // than stale.
                Ports.Clear();
                System.Collections.Generic.IList<IOPortModel> iOPortsNoProgressAsync = await ioPorts.GetIOPortsNoProgressAsync(base.ServerId, null);
                if (iOPortsNoProgressAsync != null)
                {
                    // Only enabled ports of type Output are kept, ordered by Name; a null result
                    // from the service leaves the list empty.
                    Ports.AddRange(from p in iOPortsNoProgressAsync.OrderBy((IOPortModel p) => p.Name)
                                   where p.IsEnabled && p.PortType == IOPortType.Output
                                   select p);
                }
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                // The error text is set for the view and the exception is rethrown, so port
                // selection and command requery below are skipped on failure.
                base.ErrorMessage = Resources.IOPorts_Failed_GetAll;
                throw;
            }
            UpdateSelectedPort();
            // Asks WPF to re-evaluate command CanExecute states, since the set of available ports
            // affects validation.
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }
    }
}
