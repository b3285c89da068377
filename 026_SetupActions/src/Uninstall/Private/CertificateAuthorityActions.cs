/*
 * Removes certificate authorities from the injected certificate store and turns the outcome into
 * an exit code. It returns 0 after a successful removal and 1 otherwise.
 */
using CA.Core.Certificates;

namespace SetupActions.Uninstall.Private;

internal class CertificateAuthorityActions : ICertificateAuthorityActions
{
    private readonly ICertificateStore certificateStore;

    public CertificateAuthorityActions(ICertificateStore certificateStore)
    {
        this.certificateStore = certificateStore;
    }

    public int ClearCertificateStore()
    {
        // The details value appears only in the failure warning and is ignored on success.
        var success = this.certificateStore.TryRemoveCertificateAuthorities(out var details);
        if (success)
        {
            Log.Info($"Cleared certificate authorities from certificate store.");
            return 0;
        }
        else
        {
            Log.Warn($"Failed to clear certificate authorities from certificate store. Details: {details}");
            return 1;
        }
    }
}
