/*
 * Hosts the configuration step of the device configuration wizard as a tabbed page with three
 * tabs: parameters, action rules and additional settings. It keeps those tabs in step with the
 * chosen value source. The value-source selector is built through a factory and handed
 * CanChangeValueSource, so it asks this page before switching sources. On forward navigation the
 * source list is rebuilt. HandleSelectedValueSourceChanged then pushes the selected source's
 * configuration into all three tabs, through the subscribed event while the view is loaded or by a
 * direct call while it is not.
 */
using Client.Common.UI.Wizard;
using Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard;
using Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Configure.ActionRules;
using Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Configure.Additional;
using Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Configure.Parameters;
using Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.ValuesFrom;
using Client.Properties;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Configure
{
	internal class ConfigurationControlViewModel : WizardTabPageViewModelBase<WizardState>, IConfigurationControlViewModel
	{
		private readonly IViewService viewService;
		private readonly IParametersControlViewModel parametersControlViewModel;
		private readonly IActionRulesControlViewModel actionRulesControlViewModel;
		private readonly IAdditionalSettingsControlViewModel additionalSettingsControlViewModel;
		private bool isLoaded = false;

		/// <summary>
		/// The three sub-pages are passed to the base, in this order, as the pages it hosts.
		/// </summary>
		public ConfigurationControlViewModel(
			IViewService viewService,
			IParametersControlViewModel parametersControlViewModel,
			IActionRulesControlViewModel actionRulesControlViewModel,
			IAdditionalSettingsControlViewModel additionalSettingsControlViewModel,
			Func<ValuesFromParameters, IValueFromControlViewModel> valueFromControlViewModelProvider)
			: base(new List<IWizardPage<WizardState>>()
			{
				parametersControlViewModel,
				actionRulesControlViewModel,
				additionalSettingsControlViewModel
			})
		{
			this.viewService = viewService;
			this.parametersControlViewModel = parametersControlViewModel;
			this.actionRulesControlViewModel = actionRulesControlViewModel;
			this.additionalSettingsControlViewModel = additionalSettingsControlViewModel;

			// The selector gets this page's check as a callback, so switching away from a source
			// while tabs hold edits prompts the user first.
			ValuesFromParameters parameters = new ValuesFromParameters(CanChangeValueSource);
			ValueFromControlViewModel = valueFromControlViewModelProvider(parameters);
		}

		/// <summary>
		/// These explicit interface events forward subscriptions to the inherited events of the
		/// same name, so hosts listening through IWizardPage reach the same handlers.
		/// </summary>
		event EventHandler<EventArgs> IWizardPage<WizardState>.NavigateToNext
		{
			add => NavigateToNext += value;
			remove => NavigateToNext -= value;
		}

		event EventHandler<EventArgs> IWizardPage<WizardState>.NavigateToPrevious
		{
			add => NavigateToPrevious += value;
			remove => NavigateToPrevious -= value;
		}

		event EventHandler<EventArgs> IWizardPage<WizardState>.CancelWizard
		{
			add => CancelWizard += value;
			remove => CancelWizard -= value;
		}

		public IValueFromControlViewModel ValueFromControlViewModel { get; private set; }

		public override string Title => Resources.DeviceConfigurationWizard_SelectConfiguration_Title;

		public override string TelemetryName => Client.Common.Telemetering.UserInteractionTelemetryResources.ConfigurationControl;

		public override bool ValidateWizardPageOnNext => true;

		public int TabIndex
		{
			get => Get<int>();
			set => Set(value);
		}

		/// <summary>
		/// True when any of the three tabs reports edits; read only by CanChangeValueSource.
		/// </summary>
		private bool HasChanges
		{
			get { return parametersControlViewModel.HasChanges || actionRulesControlViewModel.HasChanges || additionalSettingsControlViewModel.HasChanges; }
		}

		public override void OnLoaded()
		{
			base.OnLoaded();
			// isLoaded is set only after subscribing, so ApplyWizardDataToPageAsync can tell
			// whether the selection event will reach this handler.
			ValueFromControlViewModel.SelectedValueSourceChanged += HandleSelectedValueSourceChanged;
			isLoaded = true;
		}

		public override void OnUnloaded()
		{
			base.OnUnloaded();
			isLoaded = false;
			// Without the subscription, selection changes made while unloaded do not run the
			// handler; ApplyWizardDataToPageAsync calls it directly instead.
			ValueFromControlViewModel.SelectedValueSourceChanged -= HandleSelectedValueSourceChanged;
		}

		public override async Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
		{
			await base.ApplyWizardDataToPageAsync(wizardState, direction);

			// Backward navigation keeps the current source and tab edits; only forward entry
			// rebuilds them.
			if (direction == WizardDirection.Forward)
			{
				// Forward entry always starts on the first tab.
				TabIndex = 0;
				// UpdateValueSources selects a default source and raises
				// SelectedValueSourceChanged; while loaded, that event alone updates the tabs.
				ValueFromControlViewModel.UpdateValueSources(wizardState.MergedConfiguration, wizardState.DeviceConfigurations);
				// When not loaded the handler is unsubscribed, so it is invoked here with the
				// source just selected to fill the tabs.
				if (!isLoaded)
				{
					HandleSelectedValueSourceChanged(this, new ValueSourceChangedEventArgs(ValueFromControlViewModel.SelectedValueSource));
				}
			}
		}

		/// <summary>
		/// Returns true without asking when no tab has changes; otherwise a Yes/No box warns that
		/// switching resets them, and only Yes lets the switch proceed.
		/// </summary>
		private bool CanChangeValueSource()
		{
			if (!HasChanges)
			{
				return true;
			}

			MessageBoxResult result = viewService.ShowMessageBoxWithTelemetry(
				this,
				Resources.SelectTabControlViewModel_Reset_Message,
				Resources.DeviceConfigurationWizard_DialogTitle,
				MessageBoxButton.YesNo,
				MessageBoxImage.Information,
				Client.Common.Telemetering.UserInteractionTelemetryResources.ChangingSourceWillResetChanges);

			return result == MessageBoxResult.Yes;
		}

		private void HandleSelectedValueSourceChanged(object sender, ValueSourceChangedEventArgs args)
		{
			ValueSourceViewModel valueSource = args.NewItem;
			Configuration configuration = valueSource.Configuration;

			// The selector sets these flags in SetSelectedValueSource before raising the event, so
			// they already describe the new source.
			bool isMergedSource = ValueFromControlViewModel.IsMergedSource;
			bool isSourceAndTargetSame = ValueFromControlViewModel.IsSourceAndTargetSame;

			// Each tab receives the new configuration and the source's default-check setting.
			// Parameters also gets the show-all-parameters flag, while the other two tabs get the
			// merged and same-device flags.
			parametersControlViewModel.Update(
				configuration.ParameterValues,
				valueSource.IsCheckedByDefault,
				valueSource.IsShowAllParametersEnabled);

			actionRulesControlViewModel.Update(
				configuration,
				valueSource.IsCheckedByDefault,
				isMergedSource,
				isSourceAndTargetSame);

			additionalSettingsControlViewModel.Update(
				configuration,
				valueSource.IsCheckedByDefault,
				isMergedSource,
				isSourceAndTargetSame);
		}
	}
}
