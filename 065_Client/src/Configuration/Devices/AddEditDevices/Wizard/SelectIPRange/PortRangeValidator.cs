namespace Client.Configuration.Devices.AddEditDevices.Wizard.SelectIPRange
{
	using System.Collections.Generic;

	using Telvonex.Net.Range;
	using Telvonex.UI.Mvvm.Validation;

	using Client.Properties;

	/// <summary>
	/// Text must parse as one or more port ranges.
	/// </summary>
	public class PortRangeValidator : IValidationRule
	{
		public string ErrorMessage => Resources.ValidationRuleMessage_EnterPortRange;

		public bool Validate(object value)
		{
			return PortRange.TryParseMultiple(value as string, out IReadOnlyList<PortRange> _);
		}
	}
}
