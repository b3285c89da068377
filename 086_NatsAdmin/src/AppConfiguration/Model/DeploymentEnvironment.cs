/*
 * Names the three deployment environments: Production, Development and Test.
 */
namespace NatsAdmin.AppConfiguration.Model;

public enum DeploymentEnvironment
{
    Production,
    Development,
    Test,
}
