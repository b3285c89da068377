using Newtonsoft.Json;

namespace DatabaseManagement.Connection.Models;

/// <summary>
///     Represents the PostgreSQL numeric value of a setting together with its unit.
///     This class is used to ensure that when updating or reading settings from PostgreSQL, the numeric value and
///     unit are stored together as a single string (e.g., "128MB" or "2GB") in the database.
/// </summary>
[JsonConverter(typeof(NumericWithUnitToStringConverter))]
public class NumericWithUnit
{
    /// <summary>
    /// The text is stored exactly as given, with no parsing or check of the number or unit, so
    /// "128MB", "2 GB" or an empty string are all kept unchanged.
    /// </summary>
    private readonly string value;

    /// <summary>
    /// Private so that instances only come from the implicit conversion from string.
    /// </summary>
    private NumericWithUnit(string value)
    {
        this.value = value;
    }

    /// <summary>
    /// This conversion is what lets the property initialisers assign string literals such as
    /// "128MB" directly. A null string is not rejected and produces an instance holding null.
    /// </summary>
    public static implicit operator NumericWithUnit(string value) => new(value);

    /// <summary>
    /// Calls ToString on the instance, so converting a null NumericWithUnit reference to string
    /// throws a NullReferenceException rather than giving null.
    /// </summary>
    public static implicit operator string(NumericWithUnit value) => value.ToString();

    /// <summary>
    /// Returns the stored text unchanged, so reading a value back gives the same number-and-unit
    /// string that was assigned.
    /// </summary>
    public override string ToString() => value;
}
