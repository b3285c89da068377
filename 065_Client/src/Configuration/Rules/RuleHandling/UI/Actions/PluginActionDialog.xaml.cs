/*
 * Lets the user choose one plugin action from a server's action group, fill in its parameters, and
 * write the choice back into the bound PluginActionModel. Both constructors load the group's
 * actions from the plugin action cache and set the starting action and any saved parameter values
 * in ActionData. OnLoaded then picks the action to show, fills the action list and builds one
 * parameter view model per parameter. Changing the selection rebuilds those view models, prefilled
 * from ActionData for that action id. The OK command stays disabled until the inputs are valid,
 * and on OK the chosen values replace both ActionData's entry for the action and the model's
 * ActionData.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Actions
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Telvonex.Core.Logging;
    using Client.Common.Cache.PluginActions;
    using Client.Common.Cache.PluginActions.Data;
    using Client.Configuration.Rules.RuleHandling.Data.Actions;
    using Client.Configuration.Rules.RuleHandling.UI.Actions.PluginParameters;

    public partial class PluginActionDialog : ActionDialog
    {
        /// <summary>
        /// These dependency properties carry the model, the action list, the chosen action id and
        /// the parameter view models, so XAML bindings can read and update them.
        /// </summary>
        private static readonly DependencyProperty PluginActionModelProperty =
            DependencyProperty.Register("PluginActionModel", typeof(PluginActionModel), typeof(PluginActionDialog));

        /// <summary>
        /// Maps action id to display name, and is filled in OnLoaded from the group's actions.
        /// </summary>
        private static readonly DependencyProperty PluginActionDictionaryProperty =
            DependencyProperty.Register("PluginActionDictionary", typeof(IDictionary<string, string>), typeof(PluginActionDialog));

        private static readonly DependencyProperty SelectedActionProperty =
            DependencyProperty.Register("SelectedAction", typeof(string), typeof(PluginActionDialog));

        private static readonly DependencyProperty InputViewModelsProperty =
            DependencyProperty.Register("InputViewModels", typeof(IList<PluginActionParameterViewModelBase>), typeof(PluginActionDialog));

        /// <summary>
        /// Holds the actions of the one group the dialog offers; OnLoaded and the selection handler
        /// look up actions only within this list.
        /// </summary>
        private readonly IReadOnlyList<PluginAction> pluginActions;

        /// <summary>
        /// Path for a new action: the first cached action with this server and group name becomes
        /// the starting selection, or PluginId and SelectedAction stay null if the group has none.
        /// No saved parameter values exist on this path.
        /// </summary>
        public PluginActionDialog(string groupName, Telvonex.ClientCommunication.Servers.ServerId serverId)
        {
            var pluginActionCache = Telvonex.ClientCommunication.Prism.ServiceLocator.Get<IPluginActionCacheService>();
            this.pluginActions = pluginActionCache.GetPluginActions(pa => pa.ServerId == serverId && pa.GroupName == groupName);
            var defaultPluginAction = this.pluginActions?.FirstOrDefault();
            this.PluginId = defaultPluginAction?.PluginId;
            this.SelectedAction = defaultPluginAction?.PluginActionId;
            this.ActionData = new Dictionary<string, IDictionary<string, string>>();
            this.InitializeComponent();
        }

        /// <summary>
        /// Path for editing an existing action: the group comes from the cached action with this
        /// server, plugin id and action id. The given actionData is stored under the action id, so
        /// its parameter view models start with the saved values. If no cached action matches, the
        /// group filter compares against a null group name.
        /// </summary>
        public PluginActionDialog(string pluginId, string pluginActionId, IDictionary<string, string> actionData, Telvonex.ClientCommunication.Servers.ServerId serverId)
        {
            var pluginActionCache = Telvonex.ClientCommunication.Prism.ServiceLocator.Get<IPluginActionCacheService>();
            var existingPluginAction = pluginActionCache.GetPluginActions(pa => pa.ServerId == serverId && pa.PluginId == pluginId && pa.PluginActionId == pluginActionId).SingleOrDefault();
            this.pluginActions = pluginActionCache.GetPluginActions(pa => pa.ServerId == serverId && pa.GroupName == existingPluginAction?.GroupName);
            this.PluginId = pluginId;
            this.SelectedAction = pluginActionId;
            this.ActionData = new Dictionary<string, IDictionary<string, string>> { { pluginActionId, actionData } };
            this.InitializeComponent();
        }

        public PluginActionModel PluginActionModel
        {
            get { return (PluginActionModel)this.GetValue(PluginActionModelProperty); }
            set { this.SetValue(PluginActionModelProperty, value); }
        }

        /// <summary>
        /// Action is the base-class hook. Setting it also makes the value the DataContext, and the
        /// as-cast leaves PluginActionModel null for any model that is not a PluginActionModel.
        /// </summary>
        public override ActionModel Action
        {
            get
            {
                return this.PluginActionModel;
            }
            set
            {
                this.DataContext = value;
                this.PluginActionModel = value as PluginActionModel;
            }
        }

        public IDictionary<string, string> PluginActionDictionary
        {
            get { return (IDictionary<string, string>)this.GetValue(PluginActionDictionaryProperty); }
            set { this.SetValue(PluginActionDictionaryProperty, value); }
        }

        public string SelectedAction
        {
            get { return (string)this.GetValue(SelectedActionProperty); }
            set { this.SetValue(SelectedActionProperty, value); }
        }

        public IList<PluginActionParameterViewModelBase> InputViewModels
        {
            get { return (IList<PluginActionParameterViewModelBase>)this.GetValue(InputViewModelsProperty); }
            set { this.SetValue(InputViewModelsProperty, value); }
        }

        public string PluginId { get; }

        /// <summary>
        /// Holds saved parameter values per action id, each mapping parameter id to value; it is
        /// read when view models are built and rewritten for the chosen action on OK.
        /// </summary>
        public IDictionary<string, IDictionary<string, string>> ActionData { get; set; }

        /// <summary>
        /// Action must be set before the dialog loads, because the view model update writes into
        /// PluginActionModel. With no actions in the group, nothing is selected and the parameter
        /// list stays unset.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (this.pluginActions == null || this.pluginActions.IsEmpty())
            {
                return;
            }

            // A null PluginId means the new-action path, so the first action is used. Otherwise
            // the action matching the plugin and action ids is used, or the first if none matches.
            var selectedPluginAction = this.PluginId == null ? this.pluginActions.First() :
                this.pluginActions.SingleOrDefault(pa => pa.PluginId == this.PluginId && pa.PluginActionId == this.SelectedAction) ?? this.pluginActions.First();
            // SelectedAction is fixed before the view models are built, because
            // GetPluginActionParameterViewModels reads saved values from ActionData under this
            // key.
            this.SelectedAction = selectedPluginAction.PluginActionId;

            // ToDictionary needs unique action ids across the group and throws on a repeated one.
            this.PluginActionDictionary = this.pluginActions.ToDictionary(pa => pa.PluginActionId, pa => pa.Name);
            UpdateViewModelsForSelectedAction(selectedPluginAction);
        }

        /// <summary>
        /// Rebuilds the saved values for the chosen action from scratch, so values of parameters no
        /// longer shown are dropped. Entries in ActionData for other action ids stay as they were.
        /// </summary>
        private void ExecuteOk(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - Button OK clicked");
            this.PluginActionModel.PluginActionId = this.SelectedAction;

            // The old entry is removed first because Dictionary.Add throws when the key already
            // exists.
            if (this.ActionData.ContainsKey(this.SelectedAction))
            {
                this.ActionData.Remove(this.SelectedAction);
            }

            this.ActionData.Add(this.SelectedAction, new Dictionary<string, string>());
            this.PluginActionModel.ActionData = new Dictionary<string, string>();
            // Each parameter id may occur only once per action, since both Add calls below throw
            // on a repeated key.
            foreach (var inputViewModel in this.InputViewModels)
            {
                var parameterId = inputViewModel.Parameter.ParameterId;
                string dataValue = null;

                // A range view model supplies its SelectedValue and an enumeration view model
                // supplies the id of its chosen option; any other view model type stores null
                // under its parameter id.
                switch (inputViewModel)
                {
                    case var rangeParameterViewModel when rangeParameterViewModel is RangeParameterViewModel:
                        dataValue = ((RangeParameterViewModel)rangeParameterViewModel).SelectedValue;
                        break;
                    case var enumerationParameterViewModel when enumerationParameterViewModel is EnumerationParameterViewModel:
                        // SelectedOption is non-null here whenever OK could run, since the
                        // validity check rejects a null option.
                        dataValue = ((EnumerationParameterViewModel)enumerationParameterViewModel).SelectedOption.Id;
                        break;
                }

                this.ActionData[this.SelectedAction].Add(parameterId, dataValue);
                this.PluginActionModel.ActionData.Add(parameterId, dataValue);
            }

            this.DialogResult = true;
        }

        /// <summary>
        /// OK is enabled only when all parameter inputs pass and an action is chosen. On the
        /// new-action path an empty group leaves SelectedAction null, which keeps OK disabled.
        /// </summary>
        private void CanExecuteOk(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsInputViewModelValid() && !string.IsNullOrEmpty(this.SelectedAction);
            e.Handled = true;
        }

        /// <summary>
        /// Rebuilds the parameter inputs for the action whose id is now in SelectedAction; Single
        /// throws if no listed action has that id.
        /// </summary>
        private void ActionName_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Actions are matched by action id, which is unique within the listed group.
            var selectedPluginAction = this.pluginActions.Single(pa => pa.PluginActionId == this.SelectedAction);

            UpdateViewModelsForSelectedAction(selectedPluginAction);
        }

        /// <summary>
        /// Replaces the whole list of parameter view models and copies the action's group, plugin
        /// id and action id into the model, so the model follows the selection even before OK.
        /// </summary>
        private void UpdateViewModelsForSelectedAction(PluginAction pluginAction)
        {
            this.InputViewModels = GetPluginActionParameterViewModels(pluginAction);
            this.PluginActionModel.GroupName = pluginAction.GroupName;
            this.PluginActionModel.PluginId = pluginAction.PluginId;
            this.PluginActionModel.PluginActionId = pluginAction.PluginActionId;
        }

        /// <summary>
        /// A null or empty list counts as valid. The loop stops at the first failing view model,
        /// and view model types other than range and enumeration leave the result unchanged.
        /// </summary>
        private bool IsInputViewModelValid()
        {
            var result = true;

            if (this.InputViewModels == null)
            {
                return true;
            }

            foreach (var inputViewModel in this.InputViewModels)
            {
                if (result == false)
                {
                    break;
                }

                switch (inputViewModel)
                {
                    case var rangeParameterViewModel when rangeParameterViewModel is RangeParameterViewModel:
                        result = ((RangeParameterViewModel)rangeParameterViewModel).ValidateView();
                        break;
                    case var enumerationParameterViewModel when enumerationParameterViewModel is EnumerationParameterViewModel:
                        // An enumeration input is valid only once an option is chosen.
                        result = ((EnumerationParameterViewModel)enumerationParameterViewModel).SelectedOption != null;
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds one view model per range or enumeration parameter, in the action's parameter
        /// order. Other parameter types are skipped, and an action without parameters gives an
        /// empty list.
        /// </summary>
        private List<PluginActionParameterViewModelBase> GetPluginActionParameterViewModels(PluginAction pluginAction)
        {
            var result = new List<PluginActionParameterViewModelBase>();
            if (pluginAction.Parameters == null || pluginAction.Parameters.IsEmpty())
            {
                return result;
            }

            foreach (var actionParameter in pluginAction.Parameters)
            {
                switch (actionParameter)
                {
                    case PluginActionRangeParameter rangeParam:
                        string existingValue = null;
                        // Prefills from values saved under the current SelectedAction; with no
                        // saved entry the range starts with a null default.
                        if (this.ActionData.TryGetValue(this.SelectedAction, out var pluginActionData) && pluginActionData.TryGetValue(rangeParam.Id, out var data))
                        {
                            existingValue = data;
                        }

                        var rangeParameterViewModel = new RangeParameterViewModel(ConvertToRangeParameter(rangeParam, existingValue));
                        result.Add(rangeParameterViewModel);
                        break;
                    case PluginActionEnumerationParameter enumParam:
                        PluginActionEnumOption existingOption = null;
                        if (this.ActionData.TryGetValue(this.SelectedAction, out var actionData) && actionData.TryGetValue(enumParam.Id, out var optionValue))
                        {
                            // A saved value is used only if it is still one of the parameter's
                            // option ids; otherwise no option is preselected.
                            existingOption = enumParam.Options.SingleOrDefault(o => o.Id == optionValue);
                        }

                        var enumParameterViewModel = new EnumerationParameterViewModel(ConvertToEnumerationParameter(enumParam, existingOption?.Id));
                        result.Add(enumParameterViewModel);
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Missing bounds widen to the full int range: Min null and Max 10 give a range from
        /// int.MinValue to 10.
        /// </summary>
        private static RangeParameter ConvertToRangeParameter(PluginActionRangeParameter rangeParam, string defaultValue)
        {
            return new RangeParameter
            {
                ParameterId = rangeParam.Id,
                DisplayName = rangeParam.Name,
                Minimum = rangeParam.Min ?? int.MinValue,
                Maximum = rangeParam.Max ?? int.MaxValue,
                DefaultValue = defaultValue,
            };
        }

        /// <summary>
        /// Each option keeps its id and name as an EnumerationValue; the id is the value that is
        /// saved and later matched.
        /// </summary>
        private static EnumerationParameter ConvertToEnumerationParameter(PluginActionEnumerationParameter enumParam, string defaultValue)
        {
            var enumerationValues = enumParam.Options.Convert(ConvertToEnumerationValue);
            return new EnumerationParameter
            {
                ParameterId = enumParam.Id,
                DisplayName = enumParam.Name,
                EnumerationValues = enumerationValues.ToList(),
                DefaultValue = defaultValue,
            };
        }

        private static EnumerationValue ConvertToEnumerationValue(PluginActionEnumOption option) => new EnumerationValue(option.Id, option.Name);
    }
}
