namespace NatsAdmin.NatsConfiguration;

/// <summary>
/// Exception thrown when updating the NATS broker configuration fails.
/// </summary>
public class NatsBrokerConfigurationReloadException : Exception
{
    /// <summary>
    /// Initializes a new instance of the <see cref="NatsBrokerConfigurationReloadException" /> class.
    /// </summary>
    /// <param name="message">The exception message.</param>
    public NatsBrokerConfigurationReloadException(string message)
        : base(message)
    {
    }
}
