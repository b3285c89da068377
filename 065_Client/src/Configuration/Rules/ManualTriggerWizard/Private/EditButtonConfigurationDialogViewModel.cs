/*
 * Edits a single button configuration by passing nearly all of its state through an injected
 * control view model. Setting Button copies the configuration's fields and the caller's camera and
 * map binding ids into that control model, then initializes it. Reading Button builds a new
 * ButtonConfiguration from the control model's current values. ButtonState is not edited by the
 * control, so it is held here and written back unchanged. SelectedCameraBindings and
 * SelectedMapBindings must be assigned before Button, because only the Button setter reads them.
 * OnOk keeps the dialog open until at least one camera or map binding exists and validation
 * passes.
 */
using Client.Configuration.Rules.RuleHandling.Data;
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Configuration.Rules.ButtonHandling;
using Client.Properties;

namespace Client.Configuration.Rules.ManualTriggerWizard.Private
{
    internal class EditButtonConfigurationDialogViewModel : DialogViewModelBase, IEditButtonConfigurationDialogViewModel
    {
        private readonly IEditButtonConfigurationControlViewModel editButtonConfigurationControlViewModel;
        private readonly IViewService viewService;

        /// <summary>
        /// Copied from the incoming configuration in SetButtonConfiguration and returned unchanged
        /// by GetUpdatedButton, because the control model has no field for it.
        /// </summary>
        private ButtonState buttonState;

        public EditButtonConfigurationDialogViewModel(IEditButtonConfigurationControlViewModel editButtonConfigurationControlViewModel, IViewService viewService)
        {
            this.editButtonConfigurationControlViewModel = editButtonConfigurationControlViewModel;
            this.viewService = viewService;

            // Registered once at construction so that Validate in OnOk has rules to check.
            this.editButtonConfigurationControlViewModel.RegisterValidators();
        }

        public IEditButtonConfigurationControlViewModel EditButtonConfigurationControlViewModel
        {
            get { return editButtonConfigurationControlViewModel; }
        }

        public ServerId SelectedServerId
        {
            get => EditButtonConfigurationControlViewModel.SelectedServerId;
            set => EditButtonConfigurationControlViewModel.SelectedServerId = value;
        }

        /// <summary>
        /// Read only when Button is set; a null value there becomes an empty list, so assign this
        /// beforehand.
        /// </summary>
        public IEnumerable<int> SelectedCameraBindings { get; set; }

        public IEnumerable<int> SelectedMapBindings { get; set; }

        /// <summary>
        /// Alternative to setting each properties manually. One property to rule them all.
        /// </summary>
        public ButtonConfiguration Button
        {
            // Each read creates a new instance, so later edits in the control do not change a
            // configuration that was already read.
            get { return GetUpdatedButton(); }
            set { SetButtonConfiguration(value); }
        }

        public int? CopiedButtonId
        {
            get => EditButtonConfigurationControlViewModel.CopiedButtonId;
            set => EditButtonConfigurationControlViewModel.CopiedButtonId = value;
        }

        public IEnumerable<ButtonCameraBindingUpdate> GetCameraBindings() =>
            EditButtonConfigurationControlViewModel.GetCameraBindings();

        public IEnumerable<ButtonMapBindingUpdate> GetMapBindings() =>
            EditButtonConfigurationControlViewModel.GetMapBindings();

        /// <summary>
        /// Returning false keeps the dialog open. The binding check runs first, so its message
        /// appears even if other fields are invalid. Because of the short-circuiting &amp;&amp;,
        /// base.OnOk runs only when Validate returns true.
        /// </summary>
        protected override bool OnOk()
        {
            // At least one Map or Element must contain the configured button.
            if (!GetMapBindings().Any() && !GetCameraBindings().Any())
            {
                viewService.ShowMessageBoxWithTelemetry(
                    this,
                    Regex.Unescape(Resources.ManualTriggerWizard_NoBinding),
                    Resources.ManualTriggerWizard_Title,
                    MessageBoxButton.OK,
                    icon: MessageBoxImage.Information,
                    dialogTelemetryName: UserInteractionTelemetryResources.ButtonMustBeAddedToAtLeastOneElement);
                return false;
            }

            return EditButtonConfigurationControlViewModel.Validate() && base.OnOk();
        }

        private ButtonConfiguration GetUpdatedButton()
        {
            return new ButtonConfiguration(
                EditButtonConfigurationControlViewModel.ButtonId,
                EditButtonConfigurationControlViewModel.SelectedServerId,
                EditButtonConfigurationControlViewModel.ButtonVersion,
                EditButtonConfigurationControlViewModel.Label,
                EditButtonConfigurationControlViewModel.Tooltip,
                EditButtonConfigurationControlViewModel.IsToggleButton,
                EditButtonConfigurationControlViewModel.UntoggleLabel,
                buttonState);
        }

        private void SetButtonConfiguration(ButtonConfiguration config)
        {
            EditButtonConfigurationControlViewModel.ButtonId = config.Id.Value;
            EditButtonConfigurationControlViewModel.ButtonVersion = config.Version;
            EditButtonConfigurationControlViewModel.Label = config.Label;
            EditButtonConfigurationControlViewModel.Tooltip = config.ToolTip;
            EditButtonConfigurationControlViewModel.IsToggleButton = config.IsToggleButton;
            EditButtonConfigurationControlViewModel.UntoggleLabel = config.UntoggleLabel;

            // Null falls back to an empty list, so the control always receives a non-null
            // collection.
            EditButtonConfigurationControlViewModel.SelectedCameraBindings = SelectedCameraBindings ?? new List<int>();
            EditButtonConfigurationControlViewModel.SelectedMapBindings = SelectedMapBindings ?? new List<int>();

            buttonState = config.ButtonState;

            // Called last, after every field and both binding lists are in place.
            EditButtonConfigurationControlViewModel.Initialize();
        }
    }
}
