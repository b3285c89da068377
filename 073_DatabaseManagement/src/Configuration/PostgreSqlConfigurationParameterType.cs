/*
 * Two values that classify a configuration parameter as static or dynamic.
 */
namespace DatabaseManagement.Configuration;

public enum PostgreSqlConfigurationParameterType
{
    Static,
    Dynamic
}
