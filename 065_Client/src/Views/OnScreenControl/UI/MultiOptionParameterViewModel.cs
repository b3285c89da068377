using System.Collections.Generic;
using System.Linq;

namespace Client.Views.OnScreenControl.UI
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

        /// <summary>
        /// Get/Set a collection of the string options in the multi option parameter
        /// </summary>
        public IEnumerable<MultiOptionValue> Options
        {
            get => Get<IEnumerable<MultiOptionValue>>();
            set => Set(value);
        }

        /// <summary>
        /// Gets/Sets the option that has been selected by the user
        /// </summary>
        public MultiOptionValue SelectedOption
        {
            get => Get<MultiOptionValue>();
            set
            {
                // Only a non-null selection enables navigation; the parameter stores the option's
                // name, or null when nothing is selected.
                CanNavigateToNext = value != null;
                ((MultiOptionParameter)Parameter).SelectedValue = value?.Name;
                Set(value);
            }
        }

        /// <summary>
        /// Called when the UI of the view has loaded
        /// Sets the displayed value of the multi option parameter to the one defined in the onscreencontrol settings file, if one is defined
        /// </summary>
        public override void OnLoaded()
        {
            // When no option name equals the default, or the default is null, the selection is
            // null and navigation stays blocked.
            var defaultOption = Options.FirstOrDefault(o => o.Name == defaultValue);
            SelectedOption = defaultOption;
        }
    }
}
