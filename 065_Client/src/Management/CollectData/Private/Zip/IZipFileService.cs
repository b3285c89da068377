namespace Client.Management.CollectData.Private.Zip;

/// <summary>
/// Service for creating zip files.
/// </summary>
public interface IZipFileService
{
    /// <summary>
    /// Try to create a Zip file from an filepath.
    /// </summary>
    /// <param name="filePath">Path to zip file.</param>
    /// <param name="zipfile">The zip file.</param>
    /// <returns>True if sucessfull.</returns>
    bool TryCreate(string filePath, out IZipFile zipfile);
}
