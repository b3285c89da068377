namespace Client.Management.DeviceConfiguration.Private.UI.SummaryTable
{
    /// <summary>
    /// A row of the summary table: a parameter's name and the value it gets.
    /// </summary>
    internal class ParameterViewModel
    {
        public ParameterViewModel(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public string Value { get; }
    }
}
