/*
 * Accepts a country code only if it is null, empty or exactly two ASCII letters.
 */
using System;
using System.Linq;
using Telvonex.Core;
using Telvonex.UI.Mvvm.Validation;

namespace Client.Common.UI.ValidationRules
{
	public class CountryCodeValidationRule : IValidationRule
	{
		public CountryCodeValidationRule(String errorMessage)
		{
			Telvonex.Core.Contracts.Parameter.RequiresNotNullOrWhiteSpace(errorMessage);
			ErrorMessage = errorMessage;
		}

		public String ErrorMessage { get; private set; }

		public bool Validate(Object value)
		{
			var strValue = value as String;
			// Null, non-string and empty input all pass, which leaves the field optional.
			// Examples: "de" and "DE" pass, "DEU" fails the length check and "d1" fails the letter
			// check.
			if (String.IsNullOrEmpty(strValue))
				return true;

			var result = true;

			if (strValue != null && strValue.Length != 2)
				result = false;

			if (!strValue.All(c => ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'))))
				result = false;

			return result;
		}
	}
}
