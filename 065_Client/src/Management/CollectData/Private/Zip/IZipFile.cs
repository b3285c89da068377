namespace Client.Management.CollectData.Private.Zip;

using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Represents a zip file that could be created or opened.
/// </summary>
public interface IZipFile
{
    /// <summary>
    /// Try close the zip file.
    /// </summary>
    bool TryClose();

    /// <summary>
    /// Adds the source file to the zip file specified by fileName.
    /// To share access to the add method and BeginUpdate / CommitUpdate / Close an exclusive lock is used internally.
    /// </summary>
    /// <param name="source">The static data source.</param>
    /// <param name="fileName">The name to give to the entry.</param>
    void Add(IStaticDataSource source, string fileName);

    /// <summary>
    /// Begin Update a ZipFile to allow you to make multiple additions.
    /// To share access to the add method and BeginUpdate / CommitUpdate / Close an exclusive lock is acquired internally.
    /// </summary>
    void BeginUpdate();

    /// <summary>
    /// Try to End and Commit the update to finish additions to a ZipFile.
    /// To share access to the add method and BeginUpdate / CommitUpdate / Close an exclusive lock is acquired internally.
    /// </summary>
    /// <returns>True if sucessfull.</returns>
    bool TryCommitUpdate();
}
