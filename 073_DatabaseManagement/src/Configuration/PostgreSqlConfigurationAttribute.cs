namespace DatabaseManagement.Configuration;

/// <summary>
///     An attribute to mark a property as a PostgreSQL configuration value
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class PostgreSqlConfigurationAttribute : Attribute
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PostgreSqlConfigurationAttribute"/> class.
    /// </summary>
    /// <param name="fieldName">The name of the field in the configuration file.</param>
    /// <param name="description">The description of the property.</param>
    /// <param name="configurationParameterType">Defines, how a parameter can be configured in PostgreSQL</param>
    public PostgreSqlConfigurationAttribute(string fieldName, string? description = null, PostgreSqlConfigurationParameterType configurationParameterType = PostgreSqlConfigurationParameterType.Static)
    {
        // The field name is not checked; it must be the exact PostgreSQL parameter name that the
        // property maps to.
        FieldName = fieldName;
        // Null means no description is available; it is not the same as an empty string.
        Description = description;
        // Defaults to Static when the argument is omitted, so a parameter that can be changed
        // while the server runs must be marked Dynamic explicitly.
        ConfigurationParameterType = configurationParameterType;
    }

    /// <summary>
    ///     Gets the name of the field in the configuration file.
    /// </summary>
    public string FieldName { get; }

    /// <summary>
    ///     Gets the description of the property.
    /// </summary>
    public string? Description { get; }

    /// <summary>
    /// Gets the configuration parameter type.
    /// </summary>
    public PostgreSqlConfigurationParameterType ConfigurationParameterType { get; }
}
