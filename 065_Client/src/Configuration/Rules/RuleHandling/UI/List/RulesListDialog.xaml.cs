/*
 * A WPF dialog that lists the rules of the selected server, filters them by free text, and lets
 * the user add, edit, remove, enable and disable them. Assigning ServerSelectionViewModel
 * subscribes the dialog to server changes, and each change loads rules and camera trigger
 * capabilities under a progress display. Every assignment of RuleDOs builds a new filtered view
 * and re-resolves the devices of device event triggers against CameraTriggerCapabilities. Changes
 * go through the rule service, and the list it returns, when not null, replaces the whole RuleDOs
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;
using System.Windows.Data;
using System.Windows.Documents;
using Telvonex.Core.Contracts;
using Telvonex.UI;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using Telvonex.UI.Controls.Progress;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.Cameras.CameraConfiguration;
using Client.Configuration.GeneralTab;
using Client.Configuration.Rules.ButtonHandling;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Configuration.Rules.RuleHandling.UI.Wizard;
using Client.Configuration.Rules.Scheduling;
using Client.Configuration.Rules.ManualTriggerWizard.Private;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Triggers;
using TriggerType = WindowsClientApi.Services.RuleHandling.Triggers.TriggerType;
using Convert = Client.Configuration.Rules.ManualTriggerWizard.Private.Convert;

namespace Client.Configuration.Rules.RuleHandling.UI.List
{
	/// <summary>
	/// Dialog class for selecting and maintaining rules.
	/// </summary>
	public partial class RulesListDialog : Window
	{
		/// <summary>
		/// Its change callback, RulesChanged, runs each time a different collection instance is
		/// assigned. Every reload here assigns a new ObservableCollection, so the view is rebuilt
		/// on every reload.
		/// </summary>
		public static readonly DependencyProperty RuleDOsProperty = DependencyProperty.Register("RuleDOs", typeof(ObservableCollection<RuleDO>), typeof(RulesListDialog), new PropertyMetadata(RulesChanged));

		/// <summary>
		/// The change callback moves the dialog's ServerSelectionChanged subscription from the old
		/// view model to the new one.
		/// </summary>
		public static readonly DependencyProperty ServerSelectionViewModelProperty = DependencyProperty.Register("ServerSelectionViewModel", typeof(IServerSelectionControlViewModel), typeof(RulesListDialog), new PropertyMetadata(ServerSelectionViewModelChanged));

		/// <summary>
		/// No change callback is registered, so assigning this alone does not re-resolve trigger
		/// devices. Only a later RuleDOs assignment reads it.
		/// </summary>
		public static readonly DependencyProperty CameraTriggerCapabilitiesProperty = DependencyProperty.Register("CameraTriggerCapabilities", typeof(IEnumerable<CameraTriggerCapabilitiesDto>), typeof (RulesListDialog));

		/// <summary>
		/// Holds the filtered view over RuleDOs. RulesChanged replaces it or sets it to null.
		/// </summary>
		private static readonly DependencyProperty RulesViewProperty = DependencyProperty.Register("RulesView", typeof(ListCollectionView), typeof(RulesListDialog));

		private readonly IScheduleConfigurations scheduleConfigurations;

        private readonly IRuleService ruleService;

        private readonly IButtonConfigurationService buttonConfigurationService;

        private readonly IViewService viewService;

	    private readonly IProgressService progressService;

		/// <summary>
		/// Initializes a new instance of the <see cref="RulesListDialog"/> class.
		/// </summary>
		public RulesListDialog()
		{
            // The services are resolved before InitializeComponent, so they exist before any
            // handler wired in the markup can run. The rule service comes from ServiceResolver and
            // the other four come from ServiceLocator.
            this.ruleService = ServiceResolver.Resolve<IRuleService>();
		    this.scheduleConfigurations = ServiceLocator.Get<IScheduleConfigurations>();
            this.buttonConfigurationService = ServiceLocator.Get<IButtonConfigurationService>();
            this.viewService = ServiceLocator.Get<IViewService>();
            this.progressService = ServiceLocator.Get<IProgressService>();
			InitializeComponent();
		}

		/// <summary>
		/// Gets or sets the rule configuration DOs.
		/// </summary>
		/// <value>
		/// The rule configuration DO.
		/// </value>
		public ObservableCollection<RuleDO> RuleDOs
		{
			get { return (ObservableCollection<RuleDO>)GetValue(RuleDOsProperty); }
			set { SetValue(RuleDOsProperty, value); }
		}

		/// <summary>
		/// Gets or sets the server selection view model.
		/// </summary>
		/// <value>
		/// The server selection view model.
		/// </value>
		public IServerSelectionControlViewModel ServerSelectionViewModel
		{
			get { return (IServerSelectionControlViewModel)GetValue(ServerSelectionViewModelProperty); }
			set { SetValue(ServerSelectionViewModelProperty, value); }
		}

		/// <summary>
		/// Gets or sets the camera trigger capabilities.
		/// </summary>
		/// <value>
		/// The camera trigger capabilities.
		/// </value>
		public IEnumerable<CameraTriggerCapabilitiesDto> CameraTriggerCapabilities
		{
			get { return (IEnumerable<CameraTriggerCapabilitiesDto>)GetValue(CameraTriggerCapabilitiesProperty); }
			set { SetValue(CameraTriggerCapabilitiesProperty, value); }
		}

		private ListCollectionView RulesView
		{
			get { return (ListCollectionView)GetValue(RulesViewProperty); }
			set { SetValue(RulesViewProperty, value); }
		}

		private static void ServerSelectionViewModelChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var dialog = (RulesListDialog)sender;

			// The handler is removed from the old view model so that view model's events no longer
			// reach this dialog.
			if (e.OldValue != null)
			{
				var oldVM = (IServerSelectionControlViewModel)e.OldValue;
				oldVM.ServerSelectionChanged -= dialog.HandleServerSelectionChanged;
			}

			var vm = (IServerSelectionControlViewModel)e.NewValue;
			vm.ServerSelectionChanged += dialog.HandleServerSelectionChanged;
		}

		private void HandleServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
		{
            // The event handler is synchronous, so the async work is started and its task is
            // passed to FailOnFaulted rather than awaited.
            HandleServerSelectionChangedAsync(e).FailOnFaulted();
		}

        private async Task HandleServerSelectionChangedAsync(ServerSelectionChangedEventArgs e)
        {
            var configureCameras = new ConfigureCameras();
            IEnumerable<RuleDO> rules = null;
            IList<CameraTriggerCapabilitiesDto> triggers = null;
            // Inside the progress display, rules are fetched first and capabilities second, both
            // for the newly selected server. Before each call the message and its error text are
            // set to match that step.
            await this.progressService.ShowProgressAsync(this,
                async (model, ct) =>
                {
                    model.Title = Properties.Resources.Rules_Title;
                    model.Message = Properties.Resources.Rules_Get;
                    model.AddErrorMessage<Exception>(Properties.Resources.Rules_Failed_Get);
                    rules = await this.ruleService.GetAllRulesAsync(e.SelectedServerId, ct);
                    model.Message = Properties.Resources.Camera_GetCameraCapabilities;
                    model.AddErrorMessage<Exception>(Properties.Resources.Camera_GetCameraCapabilitiesFailed);
                    triggers = await configureCameras.GetCameraTriggerCapabilitiesAsync(e.SelectedServerId, false, ct);
                });
            // The capabilities are set before RuleDOs, so the trigger names are resolved against
            // the new server's capabilities. A null result from either call (for example
            // after a failure or cancellation) leaves an empty collection rather than null.
            this.CameraTriggerCapabilities = triggers ?? new List<CameraTriggerCapabilitiesDto>();
            this.RuleDOs = rules != null ? new ObservableCollection<RuleDO>(rules) : new ObservableCollection<RuleDO>();
            // The search text is cleared so the new server's rules are not filtered by the old
            // query. If the text changes, SearchControl_TextChanged refreshes the view.
            SearchControl.Text = string.Empty;
        }

		private void ExecuteNewRule(object sender, ExecutedRoutedEventArgs e)
		{
		    ExecuteNewRuleAsync().FailOnFaulted();
		}

        private async Task ExecuteNewRuleAsync()
        {
            Log.Info("ControlEvent - Execute new rule");
            // This is a lazy sequence and is only enumerated when the unique name is built.
            var existingNames = this.RuleDOs.Select(existingRule => existingRule.Name);
		    // The new rule has no ids yet and ServerId.Empty. It is enabled and uses the selected
		    // server's always schedule.
		    var rule = new RuleDO(null, null, ServerId.Empty)
		    {
		        Name = existingNames.GetUniqueNameWithoutParenthesis(Properties.Resources.RulesListDialog_UniqueNamePrefix),
		        Schedule = await this.scheduleConfigurations.GetAlwaysScheduleAsync(this, this.ServerSelectionViewModel.SelectedServerId),
		        IsEnabled = true,
		    };
			// ShowDialog inside the wizard method is modal, so the wizard is open before this call
			// returns. The server update that follows runs in the returned task.
			OpenRuleWizardAsync(Properties.Resources.RulesListDialog_Title_New, rule).FailOnFaulted();            
		}

		private void ExecuteEditRule(object sender, ExecutedRoutedEventArgs e)
		{
		    Log.Info("ControlEvent - Execute edit rule");
            var rule = ListBoxRules.SelectedItem as RuleDO;
            // CanExecuteOne normally guarantees a single selection. The null check still keeps the
            // wizard from opening for a selection that is not a RuleDO.
            Asserter.Requires(rule != null);

            if (rule != null)
            {
                OpenRuleWizardAsync(Properties.Resources.RulesListDialog_Title_Edit, rule).FailOnFaulted(); 
            }           
		}

		private void ExecuteRemoveRule(object sender, ExecutedRoutedEventArgs e)
		{
		    ExecuteRemoveRuleAsync().FailOnFaulted();
		}

        private async Task ExecuteRemoveRuleAsync()
        {
            Asserter.Requires(ListBoxRules.SelectedItems != null);
		    Asserter.Requires(ListBoxRules.SelectedItems.Count > 0);

            Log.Info("ControlEvent - Execute remove rule");
		    // Regex.Unescape turns escape sequences such as \n in the resource text into real
		    // characters before the text is shown.
		    var result = this.viewService.ShowMessageBox(this, Regex.Unescape(Properties.Resources.RulesListDialog_Remove), Title, MessageBoxButton.YesNo, MessageBoxImage.Warning);
		    if (result == MessageBoxResult.Yes)
		    {
		        // All selected rules are copied into a list before the await. When the service
		        // returns null, the current collection is kept.
		        var rules = await this.ruleService.RemoveRulesAsync(ListBoxRules.SelectedItems.Cast<RuleDO>().ToList(), this, this.ServerSelectionViewModel.SelectedServerId);
		        if (rules != null)
		        {
		            this.RuleDOs = new ObservableCollection<RuleDO>(rules);
		        }
		    }
		}

		private void CanExecuteAlways(object sender, CanExecuteRoutedEventArgs e)
		{
			// Handled stops the query from routing further once it is answered.
			e.CanExecute = true;
			e.Handled = true;
		}

		private void CanExecuteOne(object sender, CanExecuteRoutedEventArgs e)
		{
			// The null check covers queries made before the named list box exists.
			e.CanExecute = ListBoxRules != null && ListBoxRules.SelectedItems.Count == 1;
			e.Handled = true;
		}

		private void CanExecuteAtLeastOne(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = ListBoxRules != null && ListBoxRules.SelectedItems.Count > 0;
			e.Handled = true;
		}

		private void OnEdit(object sender, MouseButtonEventArgs e)
		{
			// This passes null event args, which ExecuteEditRule does not read.
			if (ListBoxRules != null && ListBoxRules.SelectedItems.Count == 1)
			{
				this.ExecuteEditRule(sender, null);
			}
		}

		private void SearchControl_TextChanged(object sender, TextEventArgs e)
		{
            Log.Info("ControlEvent - search control text changed");
			if (this.RulesView != null)
			{
				// Refresh reruns RulesFilter on every rule with the current search text.
				this.RulesView.Refresh();
			}
		}

		private void HyperlinkRecordingSettings_Click(object sender, RoutedEventArgs e)
		{
            // The dialog closes first, then recording settings open for the same server with this
            // dialog's owner.
            Close();
            AcsConfiguration.RecordingSettingsAsync(Owner, ServerSelectionViewModel.SelectedServerId, viewService).FailOnFaulted();
		}

        private void CheckBoxClick(object sender, RoutedEventArgs e)
        {
            var checkbox = (CheckBox)sender;
            // GetInRules decides whether only the clicked rule or the whole selection is sent.
            var updateRules = GetInRules(checkbox);
            Log.Info("ControlEvent - Rules checked/unchecked.");
            UpdateRulesOnServerAsync(updateRules).FailOnFaulted();
        }

        private void ListRulePreviewKeyDown(object sender, KeyEventArgs e)
        {
            // if space key is pressed, check or uncheck selected rule 
            if (e.Key == Key.Space && ListBoxRules.SelectedItems.Count > 0)
            {
                Log.Info("ControlEvent - Rule checked/unchecked by using Space.");
                // The new state is the negation of the first selected rule's state, applied to
                // every selected rule. For example, if the first rule is enabled and the others
                // are mixed, all of them become disabled.
                var uncheck = ListBoxRules.SelectedItems.Cast<RuleDO>().Select(rule => !rule.IsEnabled).FirstOrDefault();
                IList<RuleDO> updateRules = new List<RuleDO>();
                foreach (RuleDO rule in ListBoxRules.SelectedItems)
                {
                    rule.IsEnabled = uncheck;
                    updateRules.Add(rule);
                }
                UpdateRulesOnServerAsync(updateRules).FailOnFaulted();
                // Marking the key handled keeps the space from being processed further by the list
                // box.
                e.Handled = true;
            }
        }

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
            WindowHelper.SetupResizing(this);
            // Size caps on the list and the description are lifted so they can grow with the
            // resizable window.
            ListBoxRules.MaxHeight = double.PositiveInfinity;
            ListBoxRules.MaxWidth = double.PositiveInfinity;
            TextBlockDescription.MaxWidth = double.PositiveInfinity;
		}

		private void Window_Unloaded(object sender, RoutedEventArgs e)
		{
			if (this.ServerSelectionViewModel != null)
			{
				// Removing the handler drops the view model's reference to this dialog.
				this.ServerSelectionViewModel.ServerSelectionChanged -= this.HandleServerSelectionChanged;
			}
		}

        private async Task OpenRuleWizardAsync(string title, RuleDO rule)
        {
            // The server id is read once and used for both the wizard and the update.
            var serverId = this.ServerSelectionViewModel.SelectedServerId;
            // The wizard edits a clone, so cancelling leaves the listed rule untouched.
            var wizardDialog = new RuleWizardDialog
            {
                Owner = this,
                Title = title,
                Rule = rule.Clone() as RuleDO,
                CameraTriggerCapabilities = this.CameraTriggerCapabilities,
                ServerId = serverId,
            };
            if (wizardDialog.ShowDialog() == true)
            {
                IList<RuleDO> updateRules = new List<RuleDO> { wizardDialog.Rule };
                var updatedRules = await ruleService.UpdateRulesAsync(updateRules, this, serverId);
                if (updatedRules != null)
                {
                    this.RuleDOs = new ObservableCollection<RuleDO>(updatedRules);
                }
            }
            // The wizard's capabilities are copied back whether it was confirmed or cancelled.
            // This happens after RuleDOs was reassigned, so it affects the next assignment.
            this.CameraTriggerCapabilities = wizardDialog.CameraTriggerCapabilities;
        }

		private static void RulesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var dialog = (RulesListDialog)d;
			var newRules = (ObservableCollection<RuleDO>)e.NewValue;
			if (newRules != null)
			{
				// Each new rule collection gets a new view, so the filter and selection state of
				// the old view are lost. Device names are resolved against the capabilities
				// current at this moment, so the server switch sets CameraTriggerCapabilities first.
				dialog.RulesView = new ListCollectionView(newRules);
				dialog.RulesView.Filter = dialog.RulesFilter;
				UpdateDeviceEventTriggerNames(dialog);
			}
			else
			{
				// A null collection leaves no view, so the list shows nothing.
				dialog.RulesView = null;
			}
		}

		private static void UpdateDeviceEventTriggerNames(RulesListDialog dialog)
		{
			// Update the name of device event triggers using the retrieved capabilities.
			foreach (var rule in dialog.RuleDOs)
			{
				// The list is materialised so the device updates do not run while the triggers are
				// being enumerated.
				var deviceEventTriggerDos = rule.Triggers
					.Where(p => p.TriggerType == TriggerType.DeviceEventTrigger)
					.ToList();
				deviceEventTriggerDos.ForEach(p => UpdateDeviceEventTriggerName(p, dialog.CameraTriggerCapabilities));
			}
		}

		/// <summary>
		/// The device is looked up by Id. With a trigger device Id 7 and capabilities for Ids 3 and
		/// 7, the Device becomes the Id 7 capability's Device object. With no match it becomes
		/// null, and with null capabilities or a null device it is left unchanged.
		/// </summary>
		private static void UpdateDeviceEventTriggerName(TriggerDO triggerDo, IEnumerable<CameraTriggerCapabilitiesDto> cameraTriggerCapabilities)
		{
            var trigger = (DeviceEventTriggerDO)triggerDo;
            if (cameraTriggerCapabilities != null && trigger.Device != null)
            {
                var cameraTriggerCapabilitiesDto = cameraTriggerCapabilities.FirstOrDefault(c => c.Device.Id == trigger.Device.Id);
                trigger.Device = cameraTriggerCapabilitiesDto != null ? cameraTriggerCapabilitiesDto.Device : null;
            }
		}
        
        /// <summary>
        /// Joins the trigger descriptions with a single space, so "A" and "B" give "A B" and an
        /// empty collection gives an empty string.
        /// </summary>
        private static string JoinTriggerDescriptions(ObservableCollection<TriggerDO> triggers)
        {
            var triggerStrings = new List<string>();
            foreach (TriggerDO trigger in triggers)
            {
                triggerStrings.Add(trigger.Description);
            }
            const string SEPARATOR = " ";
            return string.Join(SEPARATOR, triggerStrings.ToArray());
        }

        private static string JoinActionDescriptions(ObservableCollection<ActionDO> actions)
        {
            var actionStrings = new List<string>();
            foreach (ActionDO action in actions)
            {
                actionStrings.Add(action.Description);
            }
            const string SEPARATOR = " ";
            return string.Join(SEPARATOR, actionStrings.ToArray());
        }

		/// <summary>
		/// Anything that is not a RuleDO is hidden. A rule matches when the search text is found in
		/// its name, its trigger descriptions, its action descriptions or its schedule name, and a
		/// missing schedule counts as an empty name.
		/// </summary>
		private bool RulesFilter(object o)
		{
			var ruleDo = o as RuleDO;
			if (ruleDo != null)
			{
                var scheduleName = string.Empty;
                if (ruleDo.Schedule != null)
                {
                    scheduleName = ruleDo.Schedule.Name;
                }
				return SearchControl.FreeTextSearch(
					SearchControl.Text,
					new[] {
					    ruleDo.Name,
                        JoinTriggerDescriptions(ruleDo.Triggers),
                        JoinActionDescriptions(ruleDo.Actions),
					    scheduleName
					});
			}
			return false;
		}

        /// <summary>
        /// Matching is done by Id. If the clicked rule is not selected, only that rule is returned,
        /// as its checkbox set it. If it is selected, every selected rule takes the checkbox state,
        /// and an indeterminate checkbox yields an empty list.
        /// </summary>
        private IList<RuleDO> GetInRules(CheckBox checkbox)
        {
            var updateRule = checkbox.DataContext as RuleDO;
            bool inSelectedRules = false;
            foreach (RuleDO rule in ListBoxRules.SelectedItems)
            {
                if (updateRule != null && updateRule.Id == rule.Id)
                {
                    inSelectedRules = true;
                    break;
                }
            }
            var updateRules = new List<RuleDO>();
            if (!inSelectedRules)
            {
                updateRules.Add(updateRule);
            }
            else
            {
                // update all
                foreach (RuleDO rule in ListBoxRules.SelectedItems)
                {
                    if (checkbox.IsChecked != null)
                    {
                        rule.IsEnabled = checkbox.IsChecked.Value;
                        updateRules.Add(rule);
                    }
                }
            }
            return updateRules;
        }

        private async Task UpdateRulesOnServerAsync(IList<RuleDO> updateRules)
        {
            // Button bindings are attached to manual triggers before sending, so the update
            // carries them.
            SetActionButtonBindings(updateRules);
            var rules = await ruleService.UpdateRulesAsync(updateRules, this, ServerSelectionViewModel.SelectedServerId);
            if (rules != null)
            {
                this.RuleDOs = new ObservableCollection<RuleDO>(rules);
            }
        }

        /// <summary>
        /// For each manual trigger whose button configuration has an Id, the camera and map
        /// bindings for that button on the selected server are fetched and converted into update
        /// lists on the trigger.
        /// </summary>
        private void SetActionButtonBindings(IList<RuleDO> rules)
        {
            var manualTriggers =
                rules.SelectMany(rule => rule.Triggers.Where(trigger => trigger.TriggerType == TriggerType.ManualTrigger)).Cast<ManualTriggerDO>().ToList();
            var orderedManualTriggers = manualTriggers.Where(trigger => trigger.ButtonConfiguration.Id != null);
            foreach (ManualTriggerDO manualTrigger in orderedManualTriggers)
            {
                var buttonId = (int)manualTrigger.ButtonConfiguration.Id;
                manualTrigger.ButtonCameraBindingUpdates = Convert.ToButtonCameraBindingUpdate(buttonConfigurationService.GetCameraBindingsByButtonId(buttonId, this.ServerSelectionViewModel.SelectedServerId));
                manualTrigger.ButtonMapBindingUpdates = Convert.ToButtonMapBindingUpdate(buttonConfigurationService.GetMapBindingsByButtonId(buttonId, this.ServerSelectionViewModel.SelectedServerId));
            }
        }
	}
}
