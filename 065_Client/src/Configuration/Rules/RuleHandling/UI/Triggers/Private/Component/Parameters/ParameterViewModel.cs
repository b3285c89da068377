/*
 * Enumeration parameters for the trigger editor: the data object with its options, a templated
 * control, and a view model that selects the default option when loaded and writes each
 * selection's id back into the parameter. The abstract base pairs any parameter with the label
 * text shown for it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Component.Parameters
{
    public abstract class ComponentTriggerParameterViewModelBase : ViewModelBase
    {
        public ParameterBase Parameter { get; set; }
        public string InfoText { get; set; }
    }

    public class EnumerationParameter : ParameterBase, System.ICloneable
    {
        public IList<EnumerationValue> EnumerationValues { get; set; }
        public string SelectedValue { get; set; }

        /// <summary>
        /// The option list is copied into a new list, but the EnumerationValue objects are shared;
        /// ParameterType is always set to Enumeration.
        /// </summary>
        public object Clone()
        {
            return new EnumerationParameter
            {
                ParameterId = ParameterId,
                ParameterType = ParameterType.Enumeration,
                DefaultValue = DefaultValue,
                DisplayName = DisplayName,
                EnumerationValues = EnumerationValues.ToList(),
                SelectedValue = SelectedValue
            };
        }
    }

    public class EnumerationParameterView : Control
    {
        static EnumerationParameterView()
        {
            // Makes the control look up a theme style keyed by its own type for its template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EnumerationParameterView), new FrameworkPropertyMetadata(typeof(EnumerationParameterView)));
        }
    }

    public class EnumerationParameterViewModel : ComponentTriggerParameterViewModelBase
    {
        private readonly string? defaultValue;

        public EnumerationParameterViewModel(EnumerationParameter parameter)
        {
            Parameter = parameter;
            InfoText = parameter.DisplayName;
            defaultValue = parameter.DefaultValue;
            EnumerationValues = parameter.EnumerationValues;
        }

        public IEnumerable<EnumerationValue> EnumerationValues
        {
            get => Get<IEnumerable<EnumerationValue>>();
            set => Set(value);
        }

        public EnumerationValue SelectedOption
        {
            get => Get<EnumerationValue>();
            // Mirrors the chosen option's Id into the underlying EnumerationParameter before
            // storing; a null option stores a null id.
            set
            {
                ((EnumerationParameter)Parameter).SelectedValue = value?.Id;
                Set(value);
            }
        }

        public override void OnLoaded()
        {
            // If no option's Id equals the default, SelectedOption becomes null and the parameter
            // fails validation.
            var defaultOption = EnumerationValues.FirstOrDefault(o => o.Id == defaultValue);
            SelectedOption = defaultOption;
        }
    }

    public class EnumerationValue
    {
        public EnumerationValue(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return Name ?? string.Empty;
        }
    }
}
