/*
 * Builds UserConfiguration instances that share one user file. The constructor derives the file
 * path from the component data path in the options and creates a serializer for it with the
 * source-generated JSON type info. CreateInstance hands that serializer and a fresh typed logger
 * to each new configuration, which then loads the file in its own constructor.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using NatsAdmin.AppConfiguration.Model;
using NatsAdmin.Common.Serialization;
using NatsAdmin.NatsConfiguration.UserConfigurationFile;
using NatsAdmin.NatsConfiguration.UserConfigurationFile.Model;

namespace NatsAdmin.NatsConfiguration;

internal class UserConfigurationFactory : IUserConfigurationFactory
{
    private readonly ILogger<UserConfigurationFactory> logger;
    private readonly ILoggerFactory loggerFactory;
    private readonly Lazy<ISerializer<UserConfigurationRoot>> serializer;

    public UserConfigurationFactory(
        IOptions<AcsEnvironment> acsEnvironment,
        ILogger<UserConfigurationFactory> logger,
        ILoggerFactory loggerFactory,
        ISerializerFactory<UserConfigurationRoot> serializerFactory)
    {
        this.logger = logger;
        this.loggerFactory = loggerFactory;

        // Path.Join does not normalize, so the leading .. segment stays in the path and is
        // resolved only when the file is opened, one level above the component data path.
        var userConfigurationFilePath = Path.Join(acsEnvironment.Value.AcsComponentDataPath, @"..\TELVONEX NATS Broker\user.conf");
        serializer = new Lazy<ISerializer<UserConfigurationRoot>>(
            serializerFactory.CreateInstance(userConfigurationFilePath, UserConfigurationSerializationContext.Default.UserConfigurationRoot));
    }

    public IUserConfiguration CreateInstance()
    {
        logger.LogInformation("Creating a new user configuration repository");
        return new UserConfiguration(loggerFactory.CreateLogger<UserConfiguration>(), serializer.Value);
    }
}
