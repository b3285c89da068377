/*
 * Provides the single-value checks the validators combine. Each returns null when the value passes
 * and a message otherwise, so callers filter out nulls to get the failures.
 * CallerArgumentExpression captures the argument's source text, and only the part after the last
 * dot goes into the message.
 */
using System.Runtime.CompilerServices;

namespace NatsAdmin.AppConfiguration.Validation;

internal static class ValidationHelpers
{
	public static string? ValidateNonEmptyString(string stringToValidate, [CallerArgumentExpression(nameof(stringToValidate))] string nameOfProperty = "")
	{
		if (string.IsNullOrEmpty(stringToValidate))
		{
			// For options.AcsComponentDataPath the message names AcsComponentDataPath. Null and
			// empty fail, but whitespace passes.
			return $"Expected {nameOfProperty.Split('.').LastOrDefault()} to be non-empty.";
		}
		return null;
	}

	public static string? ValidatePortNumber(int portNumber, [CallerArgumentExpression(nameof(portNumber))] string nameOfProperty = "")
	{
		// Accepts 1 through 65535. Zero, the value of an unbound int, fails, and so does 70000.
		if ((portNumber < 1) || (portNumber > ushort.MaxValue))
		{
			return $"Expected port number {nameOfProperty.Split('.').LastOrDefault()} to not have the invalid value {portNumber}.";
		}
		return null;
	}

	public static string? ValidateNonEmptyGuid(Guid guidValue, [CallerArgumentExpression(nameof(guidValue))] string nameOfProperty = "")
	{
		if (guidValue == Guid.Empty)
		{
			return $"Expected GUID value {nameOfProperty.Split('.').LastOrDefault()} to not be the empty value.";
		}
		return null;
	}

	public static string? ValidatePositiveTimeSpan(TimeSpan timeSpanValue, [CallerArgumentExpression(nameof(timeSpanValue))] string nameOfProperty = "")
	{
		if (timeSpanValue <= TimeSpan.Zero)
		{
			return $"Expected timespan value {nameOfProperty.Split('.').LastOrDefault()} to be strictly positive.";
		}
		return null;
	}

	public static string? ValidateNonNegativeNumber(int number, [CallerArgumentExpression(nameof(number))] string nameOfProperty = "")
	{
		if (number < 0)
		{
			return $"Expected integer value {nameOfProperty.Split('.').LastOrDefault()} to be zero or positive.";
		}
		return null;
	}

	public static string? ValidateLeftIsLessThanRight<T>(T leftValue, T rightValue, [CallerArgumentExpression(nameof(leftValue))] string nameOfLeftProperty = "", [CallerArgumentExpression(nameof(rightValue))] string nameOfRightProperty = "") where T : IComparable<T>
	{
		// Equal values fail too, because any CompareTo result of zero or more is rejected.
		if (leftValue.CompareTo(rightValue) >= 0)
		{
			return $"Expected {nameOfLeftProperty.Split('.').Last()} to be less than {nameOfRightProperty.Split('.').Last()}.";
		}
		return null;
	}
}
