/*
 * Checks a component package's signature on the client with the publisher certificate's RSA public
 * key, then asks the server whether that certificate chain is acceptable, and turns every outcome
 * into a ComponentSignatureValidationResult. Packages the content factory cannot read, or that
 * carry no leaf certificate, go to ValidateUnsignedComponentAsync, which only asks the server
 * whether validation is switched off. A local signature mismatch returns NotTrusted without
 * contacting the server. Non-fatal exceptions on either path end as NotTrusted and are not
 * rethrown.
 */
using System.Security.Cryptography.X509Certificates;

using CA.Core.Components.Security;
using Telvonex.Core.Logging;

using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

using WindowsClientApi.Services.Components;

namespace Client.Configuration.Server.Components;

public class ComponentFileSignature : IComponentFileSignature
{
    private readonly IComponentSignatureService componentSignatureService;
    private readonly IComponentContentFactory componentContentFactory;
    private readonly IComponentFacade componentFacade;

    public ComponentFileSignature(IComponentSignatureService componentSignatureService,
        IComponentContentFactory componentContentFactory, IComponentFacade componentFacade)
    {
        this.componentSignatureService = componentSignatureService;
        this.componentContentFactory = componentContentFactory;
        this.componentFacade = componentFacade;
    }

    /// <summary>
    /// Runs in a fixed order: read the package, extract the RSA key, verify the signature, then
    /// query the server. Only the server response can produce None, ServerIgnoredValidation or the
    /// result that carries the publisher name.
    /// </summary>
    public async Task<ComponentSignatureValidationResult> ValidateComponentSignatureAsync(Guid serverId,
        string componentPath, CancellationToken ct)
    {
        try
        {
            Log.Info($"Checking signature of component at {componentPath}");
            // TryCreate may return null, so the null-conditional check below also covers
            // unreadable files, not only unsigned ones.
            var componentContent = componentContentFactory.TryCreate(componentPath);

            // Unsigned component files don't have a certificate.
            if (componentContent?.LeafCertificate == null)
            {
                Log.Debug("Failed to get component content from path.");
                return await ValidateUnsignedComponentAsync(serverId, ct);
            }

            bool signatureOk = false;
            CertificateValidityResponseDto certificateValidityResponse;
            using X509Certificate2 publisherCertificate = new(componentContent.LeafCertificate);
            string publisher;
            // The zip stream lives only in this block, so it is disposed before the awaited server
            // call below.
            using (var componentZipFileStream = componentContent.CreateComponentZipFileStream())
            {
                // BouncyCastle's conversion exposes the key type, and any non-RSA key returns
                // NoRsaPublicKey. No other path yields that problem.
                if (DotNetUtilities.FromX509Certificate(publisherCertificate).GetPublicKey() is not RsaKeyParameters
                    publicKey)
                {
                    Log.Info("Component certificate has no valid public RSA key");
                    return new ComponentSignatureValidationResult(SignatureProblem.NoRsaPublicKey);
                }

                // The service checks the stored signature against the zip stream content using the
                // extracted key. A false result stops the method before the server is asked.
                signatureOk = componentSignatureService.HasExpectedSignature(componentContent.Signature,
                    componentZipFileStream, publicKey);
                // The publisher name is used only in the NotSignedByTelvonex result.
                publisher = publisherCertificate.GetNameInfo(X509NameType.SimpleName, false);
            }

            if (!signatureOk) // If not it could be a fake.
            {
                Log.Warn("Signature is not valid.");
                return new ComponentSignatureValidationResult(SignatureProblem.NotTrusted);
            }

            // Now we check with the server if the signing certificate is ok. We do it this way because ideally the
            // client should not need any knowledge of the signing certificate.
            certificateValidityResponse = await componentFacade.GetCertificateValidityAsync(
                new ComponentCertificateDto((Guid)serverId, componentContent.LeafCertificate,
                    componentContent.IntermediateCertificate,
                    componentContent.RootCertificate), ct);
            // Maps the server's verdict to a result. Any value not listed falls to default and is
            // treated like a rejected certificate.
            switch (certificateValidityResponse)
            {
                case CertificateValidityResponseDto.Ok:
                    // Signature is ok and certificate is valid.
                    return new ComponentSignatureValidationResult(SignatureProblem.None);
                case CertificateValidityResponseDto.Ignored:
                    return new ComponentSignatureValidationResult(SignatureProblem.ServerIgnoredValidation);
                case CertificateValidityResponseDto.NotSignedByTelvonex:
                    Log.Debug("Signing certificate is valid but not signed by Telvonex.");
                    return new ComponentSignatureValidationResult(SignatureProblem.NotSignedByTelvonex, publisher);
                case CertificateValidityResponseDto.NotTrusted:
                    Log.Warn("Signing certificate is not valid on the server.");
                    return new ComponentSignatureValidationResult(SignatureProblem.NotTrusted);
                default:
                    Log.Warn("Unknown response from server.");
                    return new ComponentSignatureValidationResult(SignatureProblem.NotTrusted);
            }
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn($"Exception while checking signature: {ex}.");
            return new ComponentSignatureValidationResult(SignatureProblem.NotTrusted);
        }
        finally
        {
            // Logged on every exit, including the early returns and the catch branch.
            Log.Info("Done checking signature");
        }
    }

    /// <summary>
    /// Sends a DTO with all three certificates null. Only an Ignored response lets the unsigned
    /// package through. Any other response, or a non-fatal exception, falls through to NotTrusted.
    /// </summary>
    private async Task<ComponentSignatureValidationResult> ValidateUnsignedComponentAsync(Guid serverId,
        CancellationToken ct)
    {
        try
        {
            var certificateValidityResponse = await componentFacade.GetCertificateValidityAsync(
                new ComponentCertificateDto(serverId, null, null, null), ct);
            if (certificateValidityResponse == CertificateValidityResponseDto.Ignored)
            {
                Log.Info(
                    $"Allowing unsigned component because the server {serverId} was configured to allow it.");
                return new ComponentSignatureValidationResult(SignatureProblem.ServerIgnoredValidation);
            }
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            // Swallowed on purpose so the method still returns NotTrusted below instead of
            // failing.
            Log.Debug($"Exception asking server for certificate validity: {ex}");
        }

        return new ComponentSignatureValidationResult(SignatureProblem.NotTrusted);
    }
}
