/*
 * Edits an HTTPS trigger's name and hysteresis, checks that the name is valid and shows a sample
 * activation URL built from the server's address. OnLoaded copies the values from Trigger, which
 * must be an HttpsTriggerModel, into editable properties. OnOk writes them back. Trigger and
 * ServerId must be set before OnLoaded runs, because setting the name rebuilds the URL from
 * ServerId.
 */
using System;
using System.Globalization;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Properties;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.HttpsTrigger
{
    public class HttpsTriggerDialogViewModel : DialogViewModelBase
    {
        private readonly IServerInformationService serverInformationService;
        private const int ApiPortOffset = 4;
        private readonly string uriTemplate = @"https://{0}/Acs/Api/TriggerFacade/ActivateDeactivateTrigger?{{""triggerName"":""{1}"",""deactivateAfterSeconds"":5}}";

        public HttpsTriggerDialogViewModel(IServerInformationService serverInformationService)
        {
            this.serverInformationService = serverInformationService;

            this.RegisterValidators(() => this.TriggerName, new AlphaNumericalValidationRule(Resources.HttpsTriggerDialog_EnterTriggerName));
        }

        public TriggerModel Trigger
        {
            get { return this.Get<TriggerModel>(); }
            set { this.Set(value); }
        }

        public ServerId ServerId
        {
            get { return this.Get<ServerId>(); }
            set { this.Set(value); }
        }

        public string TriggerName
        {
            get { return this.Get<string>(); }
            set
            {
                this.Set(value);
                // Every name change, including the one in OnLoaded, rebuilds SampleUrl.
                this.UpdateSampleUri();
            }
        }

        public TimeSpan Hysteresis
        {
            get { return this.Get<TimeSpan>(); }
            set { this.Set(value); }
        }

        public Uri SampleUrl
        {
            get { return this.Get<Uri>(); }
            set { this.Set(value); }
        }

        public override void OnLoaded()
        {
            var httpsTrigger = (HttpsTriggerModel)this.Trigger;
            // This assignment already calls UpdateSampleUri, so ServerId must be set by now for
            // the sample URL to appear.
            this.TriggerName = httpsTrigger.TriggerName;
            this.Hysteresis = httpsTrigger.Hysteresis;

            base.OnLoaded();
        }

        protected override bool OnOk()
        {
            Log.Info("ControlEvent - OK Clicked");

            this.ApplySelectionToTrigger();

            // Copies the edited values into the trigger and always reports success.
            return true;
        }

        private void UpdateSampleUri()
        {
            string hostname = this.serverInformationService.TryGetServerInformation(this.ServerId)?.Address;
            // SampleUrl becomes null when the name is blank or the server's address is unknown or
            // empty.
            this.SampleUrl = string.IsNullOrWhiteSpace(this.TriggerName) || string.IsNullOrEmpty(hostname)
                ? null 
                : new Uri(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        this.uriTemplate,
                        hostname,
                        this.TriggerName));
        }

        private void ApplySelectionToTrigger()
        {
            var httpsTrigger = (HttpsTriggerModel)this.Trigger;
            httpsTrigger.TriggerName = this.TriggerName;
            httpsTrigger.Hysteresis = this.Hysteresis;
        }
    }
}
