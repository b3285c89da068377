namespace Client.Management.DeviceConfiguration.Private.UI.ParameterList;

using System.Globalization;
using System.Linq.Expressions;
using System.Text;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.Parameters;

///
/// ViewModel for number input parameter
///
internal class NumberInputParameterViewModel : ParameterViewModelBase
{
    private string parameterValue;
    private bool shouldValidate;

    ///
    /// Initializes a new instance of the  class.
    ///
    public NumberInputParameterViewModel(
        string fullName,
        string niceName,
        string groupName,
        ParameterType parameterType,
        int? parameterValue,
        IList<IntegerRangeDto> valueRanges)
        : base(fullName, niceName, groupName, parameterType)
    {
        // A missing value becomes an empty string, which NumericValidator reports as "value not
        // set" rather than a range error.
        this.parameterValue = parameterValue.HasValue
            ? parameterValue.Value.ToString(CultureInfo.InvariantCulture)
            : string.Empty;
        this.ValueRanges = valueRanges ?? [];

        this.ConfigureValidators();
        this.BuildParameterInterval();
    }

    ///
    /// Tooltip used to provide useful warnings for the user
    ///
    public override string WarningToolTip => Client.Properties.Resources.NumberInputParameterViewModel_WarningToolTip;

    ///
    /// List of valid ranges for this input
    ///
    public IList<IntegerRangeDto> ValueRanges { get; set; }

    ///
    /// The value of the parameter
    ///
    public string ParameterValue
    {
        get => this.parameterValue;

        set
        {
            if (this.parameterValue != value)
            {
                this.parameterValue = value;
                // Any edit ticks the parameter. This raises IsCheckedChanged, so the list marks
                // itself as changed.
                this.IsChecked = true;
                this.NotifyAllPropertiesChanged();
            }
        }
    }

    ///
    /// The range interval of the parameter as a readable string
    ///
    public string ParameterInterval
    {
        get => this.Get<string>();
        set => this.Set(value);
    }

    ///
    /// Updates the value of the automatic parameter. This is used to callback to the auto processor who updates the UI
    ///
    ///  Value is used as variable to automatic update value
    public override void UpdateValue(string newValue)
    {
        // This writes the field directly, bypassing the setter, so the parameter is not ticked.
        // Clearing shouldValidate makes the next validation pass skip this value.
        this.shouldValidate = false;
        this.parameterValue = newValue;
        this.NotifyAllPropertiesChanged();
    }

    ///
    /// Builds the range interval of the parameter
    ///
    public void BuildParameterInterval()
    {
        if (this.ValueRanges == null || !this.ValueRanges.Any())
        {
            this.ParameterInterval = string.Empty;
            return;
        }

        // With several ranges, each one is listed and separated by a comma. A range whose Min
        // equals Max shows a single number, e.g. ranges 1..5 and 8..8 give "1 - 5, 8".
        if (this.ValueRanges.Count > 1)
        {
            StringBuilder parameterInterval = new StringBuilder();
            for (int i = 0; i < this.ValueRanges.Count; i++)
            {
                if (i > 0)
                {
                    parameterInterval.Append(", ");
                }

                parameterInterval.Append(System.FormattableString.Invariant($"{this.ValueRanges[i].Min}"));

                if (this.ValueRanges[i].Max != this.ValueRanges[i].Min)
                {
                    parameterInterval.Append(" - " + this.ValueRanges[i].Max);
                }
            }

            this.ParameterInterval = parameterInterval.ToString();
            return;
        }

        var minValue = this.ValueRanges.Single().Min;
        var maxValue = this.ValueRanges.Single().Max;

        // Exactly one range remains here. int.MinValue or int.MaxValue as a bound means that side
        // is open, and selects the open-ended wording.
        if (minValue == int.MinValue && maxValue == int.MaxValue)
        {
            this.ParameterInterval = string.Format(CultureInfo.InvariantCulture, Client.Properties.Resources.NumberInputParameterViewModel_An_integer);
            return;
        }

        if (minValue == int.MinValue)
        {
            this.ParameterInterval = string.Format(CultureInfo.InvariantCulture, Client.Properties.Resources.NumberInputParameterViewModel_Max, maxValue);
            return;
        }

        if (maxValue == int.MaxValue)
        {
            this.ParameterInterval = string.Format(CultureInfo.InvariantCulture, Client.Properties.Resources.NumberInputParameterViewModel_Min, minValue);
            return;
        }

        this.ParameterInterval = string.Format(CultureInfo.InvariantCulture, "{0} - {1}", minValue, maxValue);
    }

    ///
    /// All parameter types are converted to a string value (for internal use)
    ///
    /// Returns the value as string
    protected override string GetValueAsString()
    {
        if (this.ParameterValue == null)
        {
            return string.Empty;
        }

        return this.ParameterValue.ToString(CultureInfo.InvariantCulture);
    }

    private void ConfigureValidators()
    {
        this.RegisterValidators(() => this.ParameterValue, () =>
        {
            // The condition returns false once after construction or UpdateValue, then re-arms.
            // After that the value is validated only while it is ticked, so a freshly loaded value
            // is not flagged.
            if (!this.shouldValidate)
            {
                this.shouldValidate = true;
                return false;
            }

            return this.IsChecked;
        }, new NumericValidator(this));
    }
}
