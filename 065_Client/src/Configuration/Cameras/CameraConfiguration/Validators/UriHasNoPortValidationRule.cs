using Telvonex.UI.Mvvm.Validation;

namespace Client.Configuration.Cameras.CameraConfiguration.Validators;

/// <summary>
/// Fails when an address carries a port ("host:80", "10.0.0.1:80", "[fe80::1]:80", "http://host:80/"); the port
/// has its own field. An empty value, or an IPv6 address without brackets ("fe80::1"), passes.
/// </summary>
public class UriHasNoPortValidationRule : IValidationRule
{
    public UriHasNoPortValidationRule(string errorMessage)
    {
        ErrorMessage = errorMessage;
    }

    public string ErrorMessage { get; }

    public bool Validate(object value)
    {
        if (value is not string text || string.IsNullOrWhiteSpace(text))
        {
            return true;
        }

        // Only the host part counts: the scheme and any path are dropped.
        string host = text.Trim();
        int schemeEnd = host.IndexOf("://", System.StringComparison.Ordinal);
        if (schemeEnd >= 0)
        {
            host = host.Substring(schemeEnd + 3);
        }

        int pathStart = host.IndexOf('/');
        if (pathStart >= 0)
        {
            host = host.Substring(0, pathStart);
        }

        if (host.StartsWith("[", System.StringComparison.Ordinal))
        {
            int closing = host.IndexOf(']');
            return closing < 0 || closing == host.Length - 1;
        }

        // One colon separates a port; more are an IPv6 address.
        return host.IndexOf(':') < 0 || host.IndexOf(':') != host.LastIndexOf(':');
    }
}
