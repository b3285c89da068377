/*
 * Validates TLS peer certificates for several kinds of connection and manages the certificates the
 * component installs or presents. Each validation callback accepts a certificate at once when the
 * platform reported no policy errors. Otherwise it falls back to its own check: either it builds a
 * chain to an authority certificate whose file path comes from the registry, or it matches a
 * thumbprint taken from stored settings or passed in by the caller. The thumbprint checks throw an
 * SslException that carries the rejected thumbprint instead of returning false. The static helpers
 * install the component's root certificate in the machine store and load a client certificate from
 * PEM files named by environment variables.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Lannetor.Component.Core.Settings.Services;
using Lannetor.Component.Shared;
using Lannetor.Component.Shared.Exceptions;
using Microsoft.Win32;

namespace Lannetor.Component.Config;

public class CertificateService(ISettingsService settingsService)
{
    /// <summary>
    /// The signature matches RemoteCertificateValidationCallback. When there are policy errors, a
    /// null certificate is rejected. Any other certificate is wrapped in a new X509Certificate2,
    /// which is disposed on return, and checked against the configured authority.
    /// </summary>
    public static bool ValidateCertificate(object sender,
        X509Certificate? certificate,
        X509Chain? chain,
        SslPolicyErrors sslPolicyErrors)
    {
        if (sslPolicyErrors == SslPolicyErrors.None)
        {
            return true;
        }

        if (certificate == null)
        {
            return false;
        }

        using var x509 = new X509Certificate2(certificate);
        return ValidateAgainstCertificateAuthority(x509);
    }

    /// <summary>
    /// This handles a server certificate that failed the platform checks. It is accepted only if it
    /// is an X509Certificate2 whose thumbprint equals the one in the stored AAM settings, compared
    /// ordinally and case-sensitively. Missing settings or a mismatch throw SslException with the
    /// presented thumbprint, so a caller can see which thumbprint was offered. False is returned
    /// only for a certificate that is not an X509Certificate2 or has no thumbprint.
    /// </summary>
    internal bool ValidateAamCertificateOrThrowThumbprint(object sender,
        X509Certificate? certificate,
        X509Chain? chain,
        SslPolicyErrors errors)
    {
        if (errors == SslPolicyErrors.None)
        {
            return true;
        }

        if (certificate is not X509Certificate2 x509Certificate)
        {
            return false;
        }

        if (x509Certificate.Thumbprint == null)
        {
            return false;
        }

        if (settingsService.TryGetAamSettings(out var aamSettings)
            && aamSettings.CertificateThumbprint == x509Certificate.Thumbprint)
        {
            return true;
        }

        throw new SslException("Could not validate certificate", ((X509Certificate2)certificate)?.Thumbprint ?? string.Empty);
    }

    /// <summary>
    /// This follows the same flow as the overload above, but the expected thumbprint is the
    /// clientCertificateThumbprint argument and the comparison ignores case, so "AB12" matches
    /// "ab12". When platform errors are present, a null or empty argument always ends in
    /// SslException.
    /// </summary>
    internal bool ValidateAamCertificateOrThrowThumbprint(
    object sender,
    X509Certificate? certificate,
    X509Chain? chain,
    SslPolicyErrors errors,
    string? clientCertificateThumbprint = null)
    {
        if (errors == SslPolicyErrors.None)
        {
            return true;
        }

        if (certificate is not X509Certificate2 x509Certificate)
        {
            return false;
        }

        if (x509Certificate.Thumbprint == null)
        {
            return false;
        }

        if (!string.IsNullOrEmpty(clientCertificateThumbprint)
            && clientCertificateThumbprint.Equals(x509Certificate.Thumbprint, StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        throw new SslException("Could not validate certificate", ((X509Certificate2)certificate)?.Thumbprint ?? string.Empty);
    }

    /// <summary>
    /// Keeps the LocalMachine Root store holding one generation of the component certificate,
    /// identified by a fixed issuer name. The current thumbprint is read from the file at
    /// ComponentConfiguration.AcsWebServerCertificatePath, not from the parameter. For example, if
    /// the store holds A and B and the current thumbprint is B, A is removed and nothing is added;
    /// if only A is stored, A is removed and the file at componentCertificatePath is added.
    /// </summary>
    public static void AddComponentCertificateToStore(string componentCertificatePath)
    {
        var store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
        store.Open(OpenFlags.ReadWrite);
        var componentCert = X509CertificateLoader
            .LoadPkcs12FromFile(ComponentConfiguration.AcsWebServerCertificatePath, password: "");
        var allAmComponentCerts = store.Certificates
            .Where(cert => cert.Issuer == "C=SE, O=TELVONEX Communications AB, CN=telvonex_lannetor").ToList();
        var amComponentCertsWithCurrentThumbprint = allAmComponentCerts.Where(cert => cert.Thumbprint == componentCert.Thumbprint).ToList();

        var certsToRemove = allAmComponentCerts.Except(amComponentCertsWithCurrentThumbprint).ToList();
        foreach (var cert in certsToRemove)
        {
            store.Remove(cert);
        }

        if (amComponentCertsWithCurrentThumbprint.IsEmpty())
        {
            store.Add(X509CertificateLoader
                .LoadPkcs12FromFile(componentCertificatePath, password: ""));
        }
    }

    /// <summary>
    /// The paths come from ACS_CLIENT_CERTIFICATE_PATH and ACS_CLIENT_PRIVATE_KEY_PATH; if either
    /// variable is unset or empty, ArgumentException is thrown.
    /// </summary>
    public static X509Certificate2 GetClientCertificate()
    {
        var certificatePath = GetClientCertificatePath();
        var certificatePrivateKeyPath = GetClientPrivateKeyPath();

        if (certificatePath.IsEmpty() || certificatePrivateKeyPath.IsEmpty())
        {
            throw new ArgumentException("Missing environment variables for client certificate");
        }

        // The PEM pair is exported as PFX bytes and loaded again, giving a new certificate object
        // that is separate from the PEM-loaded one disposed when the method ends.
        using var cert = X509Certificate2.CreateFromPemFile(certificatePath, certificatePrivateKeyPath);
        return X509CertificateLoader.LoadPkcs12(cert.Export(X509ContentType.Pfx), password: "");
    }

    /// <summary>
    /// Succeeds only if the chain builds and one of its elements has the authority's thumbprint.
    /// AllowUnknownCertificateAuthority lets a chain ending at the authority from ExtraStore build
    /// even though that authority is not trusted by the machine. The thumbprint check then limits
    /// acceptance to that one authority, and revocation is not checked. A missing registry value
    /// gives an empty path, and the file load then throws.
    /// </summary>
    private static bool ValidateAgainstCertificateAuthority(X509Certificate2 certificate)
    {
        var authority = X509CertificateLoader.LoadCertificateFromFile(GetExternalApiCertificatePath());

        var chain = new X509Chain
        {
            ChainPolicy =
            {
                RevocationMode = X509RevocationMode.NoCheck,
                RevocationFlag = X509RevocationFlag.ExcludeRoot,
                VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority,
                VerificationTime = DateTime.UtcNow,
                UrlRetrievalTimeout = new TimeSpan(0, 0, 0)
            }
        };
        chain.ChainPolicy.ExtraStore.Add(authority);
        var isChainBuildSucceeded = chain.Build(certificate);

        return isChainBuildSucceeded && chain.ChainElements.Any(x => x.Certificate.Thumbprint == authority.Thumbprint);
    }


    /// <summary>
    /// Returns an empty string when either the registry key or its ExternalApiPublicCertificatePath
    /// value is absent.
    /// </summary>
    private static string GetExternalApiCertificatePath()
    {
        using var key = Registry.LocalMachine.OpenSubKey(@"Software\Telvonex Communications\PribeVo Server\");
        return key?.GetValue("ExternalApiPublicCertificatePath")?.ToString() ?? string.Empty;
    }

    private static string GetClientCertificatePath()
    {
        return Environment.GetEnvironmentVariable("ACS_CLIENT_CERTIFICATE_PATH") ??
               string.Empty;
    }

    private static string GetClientPrivateKeyPath()
    {
        return Environment.GetEnvironmentVariable("ACS_CLIENT_PRIVATE_KEY_PATH") ??
               string.Empty;
    }
}
