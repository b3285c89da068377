namespace Client.Configuration.Devices.AddEditDevices.Wizard.SelectIPRange
{
	using System.Collections.Generic;

	using Telvonex.Net.Range;
	using Telvonex.UI.Mvvm.Validation;

	using Client.Properties;

	/// <summary>
	/// Text must parse as one or more IP ranges.
	/// </summary>
	public class IPRangeValidationRule : IValidationRule
	{
		public string ErrorMessage => Resources.IPRangeValidationRule_ErrorMessage;

		public bool Validate(object value)
		{
			return IPRanges.TryParse(value as string, out IReadOnlyList<IIPRange> _);
		}
	}
}
