/*
 * Thrown by SaveChanges when the serializer fails, carrying the underlying exception as its inner
 * exception.
 */
namespace NatsAdmin.NatsConfiguration;

public class UserConfigurationException : Exception
{
    public UserConfigurationException() { }

    public UserConfigurationException(string message) : base(message) { }

    public UserConfigurationException(string message, Exception innerException) : base(message, innerException) { }
}
