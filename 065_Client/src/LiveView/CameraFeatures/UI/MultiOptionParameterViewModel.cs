/*
 * Lets the user pick one option of a multi-option parameter. Choosing an option writes its Name
 * into the parameter and enables Next, and loading preselects the option named by the default
 * value.
 */
using System.Collections.Generic;
using Telvonex.UI.Mvvm;
using System.Linq;


namespace Client.LiveView.CameraFeatures.UI
{
    public class MultiOptionParameterViewModel : CameraFeatureParameterViewModelBase
    {
        private readonly string defaultValue;

        public MultiOptionParameterViewModel(MultiOptionParameter parameter)
        {
            Parameter = parameter;
            Options = parameter.Values;
            InfoText = parameter.NiceName;
            defaultValue = parameter.DefaultValue;
        }

        public IEnumerable<MultiOptionValue> Options { get { return Get<IEnumerable<MultiOptionValue>>(); } set { Set(value); } }

        public MultiOptionValue SelectedOption
        {
            get { return Get<MultiOptionValue>(); }
            set
            {
                // A null choice disables Next and clears the parameter's SelectedValue.
                CanNavigateToNext = value != null;
                ((MultiOptionParameter)Parameter).SelectedValue = value?.Name;
                Set(value);
            }
        }

        public override void OnLoaded()
        {
            // If no option's Name equals the default, for example a null default, nothing is
            // preselected and Next stays disabled.
            var defaultSelectedOption = Options.FirstOrDefault(o => o.Name == defaultValue);
            SelectedOption = defaultSelectedOption;
        }
    }
}
