/*
 * Result of ICertificateViewHelper.TryImportAsync; since ImportFailed comes first,
 * default(TryImportResult) is ImportFailed, not Ok.
 */
namespace Client.Management.Certificates.GlobalSettings.CA {
    internal enum TryImportResult {
        ImportFailed,
        Cancelled,
        Ok,
        SelectionFailed,
        PreInstallFailed,
        ChainValidationFailed,
    }
}
