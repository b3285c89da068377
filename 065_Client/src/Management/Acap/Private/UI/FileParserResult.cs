/*
 * Two read-only value holders: an application's id and name from file parsing, and a retrieved
 * application file's architecture with its local path.
 */
using CA.Core.Acap;

namespace Client.Management.Acap.Private.UI
{
    internal class FileParserResult
    {
        public FileParserResult(string applicationId, string applicationName)
        {
            ApplicationId = applicationId;
            ApplicationName = applicationName;
        }

        public string ApplicationId { get; }
        public string ApplicationName { get; }
    }

    internal class RetrievedApplicationFile
    {
        /// <summary>
        /// Values are stored unchecked and can't change afterwards, so a null path passes through
        /// as given.
        /// </summary>
        public RetrievedApplicationFile(ApplicationArchitecture architecture, string localPath)
        {
            Architecture = architecture;
            LocalPath = localPath;
        }

        public ApplicationArchitecture Architecture { get; }
        public string LocalPath { get; }
    }
}
