/*
 * Backs the input/output trigger editor. InitializeInternalAsync loads the server's enabled IO
 * ports, sorted by name, into Ports. It then picks a port and builds the Active/Inactive choices
 * in Alternatives. Selecting a port writes it into the IOTriggerModel and retargets those choices
 * at the new port. SelectedIOState maps the model's TriggerState to the matching alternative.
 * Validation requires a loaded port list, a chosen port and a set of alternatives.
 */
using System.Windows.Controls;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Configuration.IO;
using Client.Configuration.IO.Data;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Configuration.IO.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Triggers;
using WindowsClientApi.DeviceHandling.IO;
using Client.Properties;
using Client.Common.Telemetering;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.IO
{
	public partial class IOTriggerView : UserControl
	{
		public IOTriggerView()
		{
			InitializeComponent();
		}
	}

	internal class IOTriggerViewModel : StandardSelectableTriggerViewModelBase
	{
		private readonly IOPorts ioPorts;

		public IConcurrentObservableCollection<IOPortModel> Ports { get; } =
			new ConcurrentObservableCollection<IOPortModel>();

		public IConcurrentObservableCollection<IOStateRepresentation> Alternatives { get; } =
			new ConcurrentObservableCollection<IOStateRepresentation>();

		public IOTriggerViewModel(IOPorts ioPorts)
			: base(
				name: Resources.AddTriggerDialog_InputOutput,
				tooltip: Resources.AddTriggerDialog_InputOutput,
				description: Resources.AddTriggerDialog_IOTriggerDescription,
				triggerType: TriggerType.IOTrigger,
				// automation properties
				automationId: "input_output",
				// Telemetry
				telemetryName: UserInteractionTelemetryResources.InputOutput,
				// telemetry walkthrough identifier
				helpTopic: "create-input-output-triggers")
		{
			this.ioPorts = ioPorts;
		}

		public IOStateRepresentation SelectedIOState
		{
			get
			{
				// Looked up by state rather than stored, so the selection stays correct after
				// Alternatives is rebuilt. It returns null while Alternatives is empty.
				return IOTrigger == null
					? null
					: Alternatives.FirstOrDefault(a => a.State == IOTrigger.TriggerState);
			}
			set
			{
				// A null value is ignored, so clearing the list cannot wipe the model's
				// TriggerState.
				if (IOTrigger == null || value == null)
				{
					return;
				}

				IOTrigger.TriggerState = value.State;
				OnPropertyChanged(nameof(SelectedIOState));
			}
		}

		public IOPortModel SelectedPort
		{
			get
			{
				return IOTrigger?.Port;
			}
			set
			{
				if (IOTrigger == null)
				{
					return;
				}

				IOTrigger.Port = value;
				// Refreshed before the change notification, so the new port's alternatives exist
				// when bindings re-read.
				UpdateStatesList();

				OnPropertyChanged(nameof(SelectedPort));
			}
		}

		public TimeSpan Hysteresis
		{
			get
			{
				// With no model loaded, the view shows a zero hysteresis.
				return IOTrigger?.Hysteresis ?? TimeSpan.Zero;
			}
			set
			{
				if (IOTrigger == null)
				{
					return;
				}

				IOTrigger.Hysteresis = value;
				OnPropertyChanged(nameof(Hysteresis));
			}
		}

		public IOTriggerModel IOTrigger
		{
			get => Get<IOTriggerModel>();
			set => Set(value);
		}

		public override Task<(bool IsValid, TriggerModel Trigger)> TryGetAndValidateAsync(
			AggregatedRuleModel parentRule,
			IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities,
			IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities)
		{
			return Task.FromResult<(bool Valid, TriggerModel Trigger)>((
				Validate(), // Valid state
				IOTrigger)); // Trigger
		}

		protected override async Task InitializeInternalAsync(
			AggregatedRuleModel parentRule,
			TriggerModel modelToEdit,
			IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities,
			IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities)
		{
			LoadingMessage = Resources.IOPorts_GetAll;

			// A new trigger starts out firing on the Active state.
			IOTrigger = modelToEdit as IOTriggerModel ?? new IOTriggerModel(null, null, ServerId)
			{
				TriggerState = IOState.Active
			};

			try
			{
				Ports.Clear();
				// ConfigureAwait(true) resumes on the captured context, where Ports and the
				// selection properties are updated afterwards.
				var ports = await ioPorts.GetIOPortsNoProgressAsync(ServerId, null).ConfigureAwait(true);
				if (ports != null)
				{
					// Disabled ports are left out. A null result leaves Ports empty, which later
					// makes OnValidate fail.
					Ports.AddRange(ports.OrderBy(p => p.Name).Where(p => p.IsEnabled));
				}
			}
			catch (Exception e) when (e.IsNotFatal())
			{
				// The error text is set for the view, then the exception is rethrown. In that case
				// no port is selected and no alternatives are built.
				ErrorMessage = Resources.IOPorts_Failed_GetAll;
				throw;
			}
			UpdateSelectedPort();
			UpdateStatesList();
		}

		protected override bool OnValidate()
		{
			// IOTrigger is dereferenced without a null check; InitializeInternalAsync always
			// assigns it.
			return Alternatives.Any() &&
					Ports.Any() &&
					IOTrigger.Port != null;
		}

		private void UpdateStatesList()
		{
			// No port means no states to choose from. Existing alternatives are only retargeted at
			// the new port, not recreated.
			if (IOTrigger?.Port == null)
			{
				Alternatives.Clear();
			}
			else if (!Alternatives.Any())
			{
				Alternatives.AddRange(new[]
				{
					new IOStateRepresentation(IOState.Active, IOTrigger.Port),
					new IOStateRepresentation(IOState.Inactive, IOTrigger.Port)
				});
			}
			else
			{
				foreach (var alt in Alternatives)
				{
					alt.Port = IOTrigger.Port;
				}
			}

			// Raised because the alternatives or their port may have changed even when
			// TriggerState did not.
			OnPropertyChanged(nameof(SelectedIOState));
		}

		private void UpdateSelectedPort()
		{
			if (IOTrigger == null)
			{
				return;
			}

			// Restores the saved port by id when editing. If that id matches no loaded port, the
			// assignment sets the port to null, and the fallback below takes the first port
			// instead.
			if (IOTrigger.PortId != null)
			{
				SelectedPort = Ports.FirstOrDefault(port => port.Id == IOTrigger.PortId);
			}

			if (SelectedPort == null)
			{
				// If Ports is empty, the selection stays null, which clears Alternatives through
				// the SelectedPort setter.
				SelectedPort = Ports.FirstOrDefault();
			}
		}
	}
}
