namespace DatabaseManagement.Extension
{
    /// <summary>
    /// Represents a way to verify a path.
    /// </summary>
    public interface IPathVerifier
    {
        /// <summary>
        /// Checks whether the specified path is fully qualified.
        /// </summary>
        /// <param name="path">The path to check whether or not it is fully qualified.</param>
        /// <returns>True if the path is fully qualified; otherwise False.</returns>
        bool IsPathFullyQualified(string path);
    }
}
