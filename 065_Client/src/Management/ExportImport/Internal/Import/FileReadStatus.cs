/*
 * Lists twelve file read states, valued 0 to 11 in declaration order: no file, read and format
 * failures, then the unprotected and password-protected cases.
 */
namespace Client.Management.ExportImport.Internal.Import
{
    public enum FileReadStatus
    {
        NoFileRead,

        FileCouldNotBeRead,

        IncorrectFileFormat,

        TooHighFileFormatVersion,

        NotPasswordProtectedNotYetProcessed,

        NotPasswordProtected,

        PasswordProtectedNoPassword,

        PasswordProtectedNotYetProcessed,

        PasswordProtectedCorrectPassword,

        PasswordProtectedIncorrectPassword,
        NotPasswordProtectedFileRead,
        PasswordProtectedFileRead,
    }
}
