namespace CA.Core.Diagnostics
{
    /// <summary>
    /// Directories of the client's own under the user's temporary folder, for files it needs only for a while.
    /// </summary>
    public interface ITemporaryDirectoryService
    {
        /// <summary>
        /// Creates a new, empty directory and returns its path.
        /// </summary>
        string CreateTemporaryDirectory();

        /// <summary>
        /// Deletes the directory with everything in it; a failure is logged, not thrown.
        /// </summary>
        void DeleteDirectory(string path);
    }
}
