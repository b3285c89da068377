/*
 * Declares clearing certificate authorities from a certificate store, returning an exit code.
 */
namespace SetupActions.Uninstall;

internal interface ICertificateAuthorityActions
{
    int ClearCertificateStore();
}
