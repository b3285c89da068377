/*
 * Writes a connection's PostgreSQL password file content to a new temporary file that lives as
 * long as the object, and deletes the file on Dispose; the tools pass FullName on to
 * GetConnectionUri.
 */
using DatabaseManagement.Connection;
using DatabaseManagement.Security;
using DatabaseManagement.Wrappers;

namespace DatabaseManagement.Tools
{
    internal class ProtectedPasswordFile : IProtectedPasswordFile
    {
        private readonly IFileInfoWrapper passwordFile;

        public ProtectedPasswordFile(IDatabaseConnectionInfo databaseConnectionInfo, 
                                     Func<string, IFileInfoWrapper> fileInfoWrapperProvider, 
                                     IFileWrapper fileWrapper, 
                                     IPathWrapper pathWrapper,
                                     IFileSystemSecurityHelper fileSystemSecurityHelper)
        {
            passwordFile = fileInfoWrapperProvider.Invoke(pathWrapper.GetTempFileName());
            // Access is limited to the current user before the content is written, so the password
            // is written only once that restriction is in place.
            fileSystemSecurityHelper.RestrictFileAccessToCurrentUser(passwordFile);
            fileWrapper.WriteAllText(passwordFile.FullName, databaseConnectionInfo.GetPostgreSqlPasswordFileContent());
        }

        public string FullName => passwordFile.FullName;

        public void Dispose() => passwordFile.Delete();
    }
}
