/*
 * Holds the ACS settings read from configuration. Each property is matched to an upper-case key
 * through ConfigurationKeyName instead of its own name. As a record it compares by value, so a
 * default instance can stand for "no key loaded".
 */
using Microsoft.Extensions.Configuration;

namespace NatsAdmin.AppConfiguration.Model;

public sealed record AcsEnvironment
{
	[ConfigurationKeyName(AcsClientCertificatePathKey)]
	public string AcsClientCertificatePath { get; init; }

	[ConfigurationKeyName(AcsComponentDataPathKey)]
	public string AcsComponentDataPath { get; init; }

	[ConfigurationKeyName(AcsClientPrivateKeyPathKey)]
	public string AcsClientPrivateKeyPath { get; init; }

	[ConfigurationKeyName(AcsNatsBrokerPortKey)]
	public int AcsNatsBrokerPort { get; init; }

	[ConfigurationKeyName(AcsPortNumberBaseKey)]
	public int AcsPortNumberBase { get; init; }

	[ConfigurationKeyName(AcsDeploymentEnvironmentKey)]
	public DeploymentEnvironment AcsDeploymentEnvironment { get; init; }

	private const string AcsClientCertificatePathKey = "ACS_CLIENT_CERTIFICATE_PATH";
	private const string AcsComponentDataPathKey = "ACS_COMPONENT_DATA_PATH";
	private const string AcsClientPrivateKeyPathKey = "ACS_CLIENT_PRIVATE_KEY_PATH";
	private const string AcsNatsBrokerPortKey = "ACS_NATS_BROKER_PORT";
	private const string AcsPortNumberBaseKey = "ACS_PORT_NUMBER_BASE";
	private const string AcsDeploymentEnvironmentKey = "ACS_DEPLOYMENT_ENVIRONMENT";
	
	/// <summary>
	/// Strings start empty rather than null. If no key binds, the strings stay empty and the ints
	/// stay 0, which equals a freshly constructed instance.
	/// </summary>
	public AcsEnvironment()
	{
		AcsClientCertificatePath = string.Empty;
		AcsComponentDataPath = string.Empty;
		AcsClientPrivateKeyPath = string.Empty;
	}
}
