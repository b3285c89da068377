/*
 * Declares a factory that creates IUserConfiguration instances.
 */
namespace NatsAdmin.NatsConfiguration;

interface IUserConfigurationFactory
{
    IUserConfiguration CreateInstance();
}
