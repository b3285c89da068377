/*
 * Presents a multi-option parameter as a list of choices. The chosen option's Name is kept in the
 * parameter's SelectedValue, and Next is enabled only while an option is selected.
 */
using System.Collections.Generic;
using System.Linq;

namespace Client.LiveView.OnScreenControl.UI
{
    public class MultiOptionParameterViewModel : OnScreenControlParameterViewModelBase
    {
        private readonly string defaultValue;

        #region Constructor
        public MultiOptionParameterViewModel(MultiOptionParameter parameter)
        {
            Parameter = parameter;
            Options = parameter.Values;
            InfoText = parameter.NiceName;
            defaultValue = parameter.DefaultValue;
        }
        #endregion

        #region Properties
        public IEnumerable<MultiOptionValue> Options
        {
            get { return Get<IEnumerable<MultiOptionValue>>(nameof(Options)); }
            set { Set(value, nameof(Options)); }
        }

        public MultiOptionValue SelectedOption
        {
            get { return Get<MultiOptionValue>(nameof(SelectedOption)); }
            set
            {
                // The parameter is updated before the change is raised, so selecting null clears
                // SelectedValue and disables Next.
                CanNavigateToNext = value != null;
                ((MultiOptionParameter)Parameter).SelectedValue = value?.Name;
                Set(value, nameof(SelectedOption));
            }
        }
        #endregion

        #region Public methods
        public override void OnLoaded()
        {
            // Preselects the option whose Name equals the default. With no match or no default,
            // the selection is null and Next stays disabled.
            MultiOptionValue selectedOption = Options.FirstOrDefault(o => o.Name == defaultValue);
            SelectedOption = selectedOption;
        }
        #endregion
    }
}
