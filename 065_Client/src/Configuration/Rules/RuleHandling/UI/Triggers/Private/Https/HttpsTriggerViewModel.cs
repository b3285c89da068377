/*
 * Backs the external HTTPS trigger editor. It wraps an HttpsTriggerModel, validates its name with
 * AlphaNumericalValidationRule, and keeps SampleRequest in sync with the name. SampleRequest is a
 * JavaScript fetch snippet that posts the trigger name to the server's activation endpoint.
 * InitializeInternalAsync must run first: until it does, Trigger is null and setting the name does
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm.Validation;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Triggers;
using Client.Common.Telemetering;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Https
{
	internal class HttpsTriggerViewModel : StandardSelectableTriggerViewModelBase
	{
		private readonly IServerInformationService serverInformationService;
		/// <summary>
		/// The {0} placeholder takes the server address that UpdateSampleRequest fills in.
		/// </summary>
		private const string UriTemplate = "https://{0}/Acs/Api/TriggerFacade/ActivateDeactivateTrigger";

		public HttpsTriggerViewModel(IServerInformationService serverInformationService)
			: base(
				name: Resources.AddTriggerDialog_HttpsTrigger,
				tooltip: Resources.AddTriggerDialog_HttpsTrigger,
				description: Resources.AddTriggerDialog_HttpTriggerDescription,
				triggerType: TriggerType.ExternalHttpsTrigger,
				// automation properties
				automationId: "external_https",
				// Telemetry
				telemetryName: UserInteractionTelemetryResources.ExternalHttps,
				// telemetry walkthrough identifier
				helpTopic: "create-external-https-triggers")
		{
			this.serverInformationService = serverInformationService;
			// Ties the alphanumeric rule to TriggerName, so Validate() in TryGetAndValidateAsync
			// fails for a blank or otherwise invalid name.
			RegisterValidators(
				() => TriggerName,
				new AlphaNumericalValidationRule(Resources.HttpsTriggerDialog_EnterTriggerName));
		}

		public HttpsTriggerModel Trigger
		{
			get => Get<HttpsTriggerModel>();
			set => Set(value);
		}

		public string TriggerName
		{
			get => Trigger?.TriggerName;
			// Writes go to the model, and the sample request is rebuilt before the change is
			// raised. With no Trigger, the write is dropped silently.
			set
			{
				if (Trigger == null)
				{
					return;
				}

				Trigger.TriggerName = value;
				UpdateSampleRequest();
				OnPropertyChanged(nameof(TriggerName));
			}
		}

		public string SampleRequest
		{
			get => Get<string>();
			set => Set(value);
		}

		public override Task<(bool IsValid, TriggerModel Trigger)> TryGetAndValidateAsync(
			AggregatedRuleModel parentRule,
			IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities,
			IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities)
		{
			// Nothing is awaited here. The validation result and the current model are wrapped in
			// an already-completed task.
			return Task.FromResult<(bool Valid, TriggerModel Trigger)>((
				Validate(), // Valid
				Trigger)); // Trigger
		}


		protected override Task InitializeInternalAsync(
			AggregatedRuleModel parentRule,
			TriggerModel modelToEdit,
			IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities,
			IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities)
		{
			// Edits the given model if it is an HttpsTriggerModel. Otherwise it starts a new one
			// for the current server with null name arguments. Trigger has to be set before
			// UpdateSampleRequest, because that method reads TriggerName from it.
			Trigger = modelToEdit as HttpsTriggerModel ?? new HttpsTriggerModel(null, null, ServerId);

			UpdateSampleRequest();

			return Task.CompletedTask;
		}

		private void UpdateSampleRequest()
		{
			var serverInformation = serverInformationService.TryGetServerInformation(ServerId);
			var uri = string.Format(CultureInfo.InvariantCulture, UriTemplate, serverInformation?.Address);

			// A blank name clears the sample. Otherwise the name is pasted into the JSON body
			// as-is, alongside a fixed deactivateAfterSeconds of 5. Doubled braces in the
			// interpolated parts are literal braces in the output.
			SampleRequest = string.IsNullOrWhiteSpace(TriggerName) ? null :
				$"fetch('{uri}', {{\r\n" +
				"\tmethod: 'POST',\r\n" +
				"\tcredentials: 'include',\r\n" +
				"\theaders: {\r\n" +
				"\t\t'Content-Type': 'application/json'\r\n" +
				"\t},\r\n" +
				$"\tbody: `{{\r\n" +
				$"\t\t\"triggerName\": \"{TriggerName}\",\r\n" +
				$"\t\"deactivateAfterSeconds\": 5\r\n" +
				$"\t}}`\r\n" +
				$"}})";
		}
	}
}
