namespace Telvonex.UI.Components.Converters;

/// <summary>
/// The operation ArithmeticOperationOnMultipleValuesConverter applies; None is not set.
/// </summary>
public enum ArithmeticOperator
{
	None,
	Addition,
	Subtraction,
	Multiplication,
	Division,
}
