/*
 * Offers a parameter's values as options and mirrors the chosen one into it. Setting
 * SelectedOption copies the option's name into the parameter's SelectedValue and allows moving on
 * only for a non-null option. OnLoaded preselects the option whose name equals the parameter's
 * default. When none matches, the selection becomes null, the parameter's value is null and moving
 * on stays blocked.
 */
using System.Collections.Generic;
using System.Linq;
using Client.Views.OnScreenControl;

namespace Client.Views.OnScreenControl.UI.Parameters
{
    public class MultiOptionParameterViewModel : OnScreenControlParameterViewModelBase
    {
        private readonly string defaultValue;

        public MultiOptionParameterViewModel(MultiOptionParameter parameter)
        {
            Parameter = parameter;

            Options = parameter.Values;
            InfoText = parameter.NiceName;
            defaultValue = parameter.DefaultValue;
        }

        public IEnumerable<MultiOptionValue> Options
        {
            get => Get<IEnumerable<MultiOptionValue>>();
            set => Set(value);
        }

        public MultiOptionValue SelectedOption
        {
            get => Get<MultiOptionValue>();
            set
            {
                CanNavigateToNext = value != null;
                var casted = (MultiOptionParameter)Parameter;
                casted.SelectedValue = value?.Name;
                Set(value);
            }
        }

        public override void OnLoaded()
        {
            var defaultOption = Options.FirstOrDefault(o => o.Name == defaultValue);
            SelectedOption = defaultOption;
        }
    }
}
