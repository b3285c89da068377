namespace Client.Configuration.Rules.RuleHandling.UI.Actions.ComponentParameters
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// <para>
    /// This class represents an enumeration parameter view model.
    /// </para>
    /// </summary>
    public class EnumerationParameterViewModel : ComponentActionParameterViewModelBase
    {
        /// <summary>
        /// The default value.
        /// </summary>
        private readonly string defaultValue;

        /// <summary>
        /// <para>
        /// Initializes a new instance of the <see cref="EnumerationParameterViewModel"/> class.
        /// </para>
        /// </summary>
        /// <param name="parameter">A Parameter.</param>
        public EnumerationParameterViewModel(EnumerationParameter parameter)
        {
            this.Parameter = parameter;
            this.InfoText = parameter.DisplayName;
            this.defaultValue = parameter.DefaultValue;

            // The list instance is shared with the parameter, not copied.
            this.EnumerationValues = parameter.EnumerationValues;
        }

        /// <summary>
        /// Gets a collection of enumeration values.
        /// </summary>
        public IEnumerable<EnumerationValue> EnumerationValues
        {
            get => this.Get<IEnumerable<EnumerationValue>>();

            set => this.Set(value);
        }

        /// <summary>
        /// Gets or sets a selected option in a collection of enumeration values.
        /// </summary>
        public EnumerationValue SelectedOption
        {
            get => this.Get<EnumerationValue>();

            // The option's Id is pushed into the parameter before change notification. A null
            // option clears SelectedValue.
            set
            {
                ((EnumerationParameter)this.Parameter).SelectedValue = value?.Id;
                this.Set(value);
            }
        }

        /// <inheritdoc />
        public override void OnLoaded()
        {
            // Every load resets the selection to the default. With no option whose Id matches,
            // both the selection and the parameter's SelectedValue become null.
            var selectedOption = this.EnumerationValues.FirstOrDefault(o => o.Id == this.defaultValue);
            this.SelectedOption = selectedOption;
        }
    }
}
