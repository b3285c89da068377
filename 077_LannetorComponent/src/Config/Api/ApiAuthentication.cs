using System.Security.Cryptography;
using System.Text;
using Lannetor.Component.Shared;

namespace Lannetor.Component.Config.Api;

/// <summary>
/// The ACS server calls the component with its external API key; the key is compared in constant
/// time with the one the ACS server keeps.
/// </summary>
public class ApiAuthentication : IApiAuthentication
{
    private readonly Lazy<byte[]> expectedKey = new(() => Encoding.UTF8.GetBytes(ComponentConfiguration.GetExternalApiKey()));

    public bool IsValidApiKey(string apiKey)
    {
        return CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(apiKey ?? string.Empty), expectedKey.Value);
    }
}
