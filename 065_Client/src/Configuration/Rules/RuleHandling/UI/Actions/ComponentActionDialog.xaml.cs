using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Core.Logging.Private;
using Client.Common.Cache.ComponentActions;
using Client.Common.Cache.ComponentActions.Data;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.UI.Actions.ComponentParameters;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions
{
    public class ComponentActionDialog : ActionDialog, System.Windows.Markup.IComponentConnector
    {
        private static readonly DependencyProperty ComponentActionModelProperty = DependencyProperty.Register("ComponentActionModel", typeof(ComponentActionModel), typeof(ComponentActionDialog));

        private static readonly DependencyProperty ComponentActionDictionaryProperty = DependencyProperty.Register("ComponentActionDictionary", typeof(IDictionary<string, string>), typeof(ComponentActionDialog));

        private static readonly DependencyProperty SelectedActionProperty = DependencyProperty.Register("SelectedAction", typeof(string), typeof(ComponentActionDialog));

        private static readonly DependencyProperty InputViewModelsProperty = DependencyProperty.Register("InputViewModels", typeof(IList<ComponentActionParameterViewModelBase>), typeof(ComponentActionDialog));

        private readonly IReadOnlyList<ComponentAction> componentActions;

        private bool _contentLoaded;

        public ComponentActionModel ComponentActionModel
        {
            get
            {
                return (ComponentActionModel)GetValue(ComponentActionModelProperty);
            }
            set
            {
                SetValue(ComponentActionModelProperty, value);
            }
        }

        public override ActionModel Action
        {
            get
            {
                return ComponentActionModel;
            }
            set
            {
                base.DataContext = value;
                ComponentActionModel = value as ComponentActionModel;
            }
        }

        public IDictionary<string, string> ComponentActionDictionary
        {
            get
            {
                return (IDictionary<string, string>)GetValue(ComponentActionDictionaryProperty);
            }
            set
            {
                SetValue(ComponentActionDictionaryProperty, value);
            }
        }

        public string SelectedAction
        {
            get
            {
                return (string)GetValue(SelectedActionProperty);
            }
            set
            {
                SetValue(SelectedActionProperty, value);
            }
        }

        public IList<ComponentActionParameterViewModelBase> InputViewModels
        {
            get
            {
                return (IList<ComponentActionParameterViewModelBase>)GetValue(InputViewModelsProperty);
            }
            set
            {
                SetValue(InputViewModelsProperty, value);
            }
        }

        public string ComponentId { get; }

        public IDictionary<string, IDictionary<string, string>> ActionData { get; set; }

        public ComponentActionDialog(string groupName, ServerId serverId)
        {
            IComponentActionCacheService service = ServiceLocator.Get<IComponentActionCacheService>();
            componentActions = service.GetComponentActions((ComponentAction pa) => pa.ServerId == serverId && pa.GroupName == groupName);
            ComponentAction componentAction = componentActions?.FirstOrDefault();
            ComponentId = componentAction?.ComponentId;
            SelectedAction = componentAction?.ComponentActionId;
            ActionData = new Dictionary<string, IDictionary<string, string>>();
            InitializeComponent();
        }

        public ComponentActionDialog(string componentId, string componentActionId, IDictionary<string, string> actionData, ServerId serverId)
        {
            IComponentActionCacheService service = ServiceLocator.Get<IComponentActionCacheService>();
            ComponentAction existingComponentAction = service.GetComponentActions((ComponentAction pa) => pa.ServerId == serverId && pa.ComponentId == componentId && pa.ComponentActionId == componentActionId).SingleOrDefault();
            componentActions = service.GetComponentActions((ComponentAction pa) => pa.ServerId == serverId && pa.GroupName == existingComponentAction?.GroupName);
            ComponentId = componentId;
            SelectedAction = componentActionId;
            ActionData = new Dictionary<string, IDictionary<string, string>>
            {
                { componentActionId, actionData }
            };
            InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (componentActions == null || componentActions.IsEmpty())
            {
                return;
            }
            ComponentAction componentAction = ((ComponentId == null) ? componentActions.First() : componentActions.Single((ComponentAction pa) => pa.ComponentId == ComponentId && pa.ComponentActionId == SelectedAction));
            ComponentActionDictionary = componentActions.ToDictionary((ComponentAction pa) => pa.ComponentActionId, (ComponentAction pa) => pa.Name);
            UpdateViewModelsForSelectedAction(componentAction);
        }

        private void ExecuteOk(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - Button OK clicked");
            ComponentActionModel.ComponentActionId = SelectedAction;
            if (ActionData.ContainsKey(SelectedAction))
            {
                ActionData.Remove(SelectedAction);
            }
            ActionData.Add(SelectedAction, new Dictionary<string, string>());
            ComponentActionModel.ActionData = new Dictionary<string, string>();
            foreach (ComponentActionParameterViewModelBase inputViewModel in InputViewModels)
            {
                string id = inputViewModel.Parameter.ParameterId;
                string value = null;
                if (inputViewModel is RangeParameterViewModel rangeParameterViewModel)
                {
                    value = rangeParameterViewModel.SelectedValue;
                }
                else if (inputViewModel is EnumerationParameterViewModel enumerationParameterViewModel)
                {
                    value = enumerationParameterViewModel.SelectedOption.Id;
                }
                ActionData[SelectedAction].Add(id, value);
                ComponentActionModel.ActionData.Add(id, value);
            }
            base.DialogResult = true;
        }

        private void CanExecuteOk(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsInputViewModelValid() && (!string.IsNullOrEmpty(SelectedAction));
            e.Handled = true;
        }

        private void ActionName_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComponentAction componentAction = componentActions.Single((ComponentAction pa) => pa.ComponentId == ComponentId && pa.ComponentActionId == SelectedAction);
            UpdateViewModelsForSelectedAction(componentAction);
        }

        private void UpdateViewModelsForSelectedAction(ComponentAction componentAction)
        {
            InputViewModels = GetComponentActionParameterViewModels(componentAction);
            ComponentActionModel.GroupName = componentAction.GroupName;
            ComponentActionModel.ComponentId = componentAction.ComponentId;
            ComponentActionModel.ComponentActionId = componentAction.ComponentActionId;
        }

        private bool IsInputViewModelValid()
        {
            bool isValid = true;
            if (InputViewModels == null)
            {
                return true;
            }
            foreach (ComponentActionParameterViewModelBase inputViewModel in InputViewModels)
            {
                if(!isValid)
                {
                    break;
                }
                if (inputViewModel is RangeParameterViewModel rangeParameterViewModel)
                {
                    isValid = rangeParameterViewModel.ValidateView();
                }
                else if (inputViewModel is EnumerationParameterViewModel enumerationParameterViewModel)
                {
                    isValid = enumerationParameterViewModel.SelectedOption != null;
                }
            }
            return isValid;
        }

        private List<ComponentActionParameterViewModelBase> GetComponentActionParameterViewModels(ComponentAction componentAction)
        {
            List<ComponentActionParameterViewModelBase> parameterViewModels = new List<ComponentActionParameterViewModelBase>();
            if (componentAction.Parameters == null || componentAction.Parameters.IsEmpty())
            {
                return parameterViewModels;
            }
            foreach (ComponentActionParameter parameter in componentAction.Parameters)
            {
                if (parameter is ComponentActionRangeParameter inputParameter)
                {
                    string value = null;
                    if (ActionData.TryGetValue(SelectedAction, out var parameters) && parameters.TryGetValue(inputParameter.Id, out var parameterValue))
                    {
                        value = parameterValue;
                    }
                    else if (inputParameter.DefaultValue.HasValue)
                    {
                        value = ((int)inputParameter.DefaultValue).ToString(CultureInfo.InvariantCulture);
                    }
                    RangeParameterViewModel parameterViewModel = new RangeParameterViewModel(ConvertToRangeParameter(inputParameter, value));
                    parameterViewModels.Add(parameterViewModel);
                }
                else if (parameter is ComponentActionEnumerationParameter pcr)
                {
                    string optionValue = null;
                    ComponentActionEnumOption enumerationOption = null;
                    if (ActionData.TryGetValue(SelectedAction, out var parameters) && parameters.TryGetValue(pcr.Id, out optionValue))
                    {
                        enumerationOption = pcr.Options.SingleOrDefault((ComponentActionEnumOption o) => o.Id == optionValue);
                    }
                    else if (pcr.DefaultOptionId != null)
                    {
                        enumerationOption = pcr.Options.SingleOrDefault((ComponentActionEnumOption o) => o.Id == pcr.DefaultOptionId);
                    }
                    EnumerationParameterViewModel parameterViewModel = new EnumerationParameterViewModel(ConvertToEnumerationParameter(pcr, enumerationOption?.Id));
                    parameterViewModels.Add(parameterViewModel);
                }
            }
            return parameterViewModels;
        }

        private static RangeParameter ConvertToRangeParameter(ComponentActionRangeParameter rangeParam, string defaultValue)
        {
            return new RangeParameter
            {
                ParameterId = rangeParam.Id,
                DisplayName = rangeParam.Name,
                Minimum = rangeParam.Min.GetValueOrDefault(int.MinValue),
                Maximum = rangeParam.Max.GetValueOrDefault(int.MaxValue),
                DefaultValue = defaultValue
            };
        }

        private static EnumerationParameter ConvertToEnumerationParameter(ComponentActionEnumerationParameter enumParam, string defaultValue)
        {
            IReadOnlyList<EnumerationValue> enumerationValues = enumParam.Options.Convert(ConvertToEnumerationValue);
            return new EnumerationParameter
            {
                ParameterId = enumParam.Id,
                DisplayName = enumParam.Name,
                EnumerationValues = enumerationValues.ToList(),
                DefaultValue = defaultValue
            };
        }

        private static EnumerationValue ConvertToEnumerationValue(ComponentActionEnumOption option)
        {
            return new EnumerationValue(option.Id, option.Name);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "10.0.3.0")]
        public void InitializeComponent()
        {
            if (!_contentLoaded)
            {
                _contentLoaded = true;
                System.Uri resourceLocater = new System.Uri("/Client;component/configuration/rules/rulehandling/ui/actions/componentactiondialog" +
                        ".xaml", System.UriKind.Relative);
                System.Windows.Application.LoadComponent(this, resourceLocater);
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "10.0.3.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler)
        {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "10.0.3.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.ExecuteOk);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CanExecuteOk);
                    break;
                case 2:
                    ((System.Windows.Controls.Primitives.Selector)(target)).SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ActionName_OnSelectionChanged);
                    break;
                default:
                    this._contentLoaded = true;
                    break;
            }
        }
    }
}
