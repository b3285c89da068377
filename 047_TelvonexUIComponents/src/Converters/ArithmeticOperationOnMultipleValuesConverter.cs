/*
 * A multi-binding converter that folds the bound values left to right with one operator and
 * returns a double. Each value is parsed from its ToString text; for example, values 10, 4 and 2
 * with Subtraction give (10 − 4) − 2 = 4.
 */
using System;
using System.Linq;
using System.Windows.Data;

namespace Telvonex.UI.Components.Converters;

[ValueConversion(typeof(object), typeof(double))]
internal class ArithmeticOperationOnMultipleValuesConverter
	: IMultiValueConverter
{
	public ArithmeticOperator ArithmeticOperator { get; set; }

	public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
	{
		// None is a configuration error rather than a data condition, so it throws instead of
		// returning DoNothing.
		if (this.ArithmeticOperator == ArithmeticOperator.None)
		{
			throw new InvalidOperationException("ArithmeticOperator must be set");
		}

		// Fewer than two values, or any unparsable value (one not resolved yet while the view
		// loads), returns DoNothing and leaves the target unchanged.
		if (values is not { Length: >= 2 })
		{
			return Binding.DoNothing;
		}

		// TryParse without a provider uses the current thread culture, not the culture argument,
		// so "1,5" parses differently by locale.
		if (!double.TryParse(values[0]?.ToString(), out var leftValue))
		{
			return Binding.DoNothing;
		}

		foreach (var value in values.Skip(1))
		{
			if (!double.TryParse(value?.ToString(), out var rightValue))
			{
				return Binding.DoNothing;
			}

			leftValue = Calculate(leftValue, rightValue, this.ArithmeticOperator);
		}

		return leftValue;
	}

	public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
	{
		// The converter is one-way only: a two-way binding that writes back throws here.
		throw new NotSupportedException();
	}

	private static double Calculate(double leftValue, double rightValue, ArithmeticOperator arithmeticOperator)
	{
		switch (arithmeticOperator)
		{
			case ArithmeticOperator.Addition:
				return leftValue + rightValue;
			case ArithmeticOperator.Subtraction:
				return leftValue - rightValue;
			case ArithmeticOperator.Multiplication:
				return leftValue * rightValue;
			case ArithmeticOperator.Division:
				// Dividing by zero gives infinity or NaN under double rules rather than throwing.
				return leftValue / rightValue;
			default:
				throw new ArgumentOutOfRangeException(nameof(arithmeticOperator));
		}
	}
}
