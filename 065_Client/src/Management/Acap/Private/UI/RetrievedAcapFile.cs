using CA.Core.Acap;

namespace Client.Management.Acap.Private.UI
{
    /// <summary>
    /// Represents a retrieved ACAP file with its architecture and local path.
    /// </summary>
    internal class RetrievedAcapFile
    {
        /// <summary>Initializes a new instance of the <see cref="RetrievedAcapFile"/> class.</summary>
        /// <param name="architecture">The ACAP architecture.</param>
        /// <param name="localPath">The local file path.</param>
        public RetrievedAcapFile(AcapArchitecture architecture, string localPath)
        {
            // Both values are stored exactly as given, with no null check and no check that the
            // path exists.
            this.Architecture = architecture;
            this.LocalPath = localPath;
        }

        /// <summary>Gets the ACAP architecture.</summary>
        public AcapArchitecture Architecture { get; }

        /// <summary>Gets the local file path.</summary>
        public string LocalPath { get; }
    }
}
