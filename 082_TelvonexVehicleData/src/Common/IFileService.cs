using System.Collections.Immutable;

namespace Telvonex.Vehicle.Data.Common;

/// <summary>
/// Contains methods to help with reading and writing files
/// </summary>
public interface IFileService : IDisposable
{
    /// <summary>
    /// Reads a json file, cleans it and then serializes it to a class of type T
    /// </summary>
    /// <param name="filePath">File path to a json file</param>
    /// <typeparam name="T">The class to serialize the json file to</typeparam>
    T ReadFromFile<T>(string filePath) where T : new();

    /// <summary>
    /// Serializes an object of type T to a json file
    /// </summary>
    /// <param name="genericObject">A class object to be serialized</param>
    /// <param name="filePath">A file path</param>
    void SaveToFile<T>(T genericObject, string filePath);

    /// <summary>
    /// Tries to fetch all the sub directories in a directory.
    /// </summary>
    /// <param name="path">A base directory path.</param>
    /// <param name="subdirectories">List of sub directories</param>
    /// <returns>True if there was no exceptions. Otherwise false</returns>
    bool TryGetSubdirectories(string path, out ImmutableList<string> subdirectories);

    /// <summary>
    /// Tries creates a directory.
    /// </summary>
    /// <param name="path">A directory path.</param>
    /// <param name="directoryInfo">The directory information.</param>
    /// <returns>True if there was no exceptions. Otherwise false</returns>
    bool TryCreateDirectory(string path, out DirectoryInfo directoryInfo);

    /// <summary>
    /// Tries to delete the directory and all folders and files within it.
    /// </summary>
    /// <param name="path">The directory path.</param>
    /// <param name="recursive">True if all sub directories should be deleted as well.</param>
    /// <returns>True if there was no exceptions. Otherwise false</returns>
    bool TryDeleteDirectory(string path, bool recursive);

    /// <summary>
    /// Writes all the bytes to a file specified by the path.
    /// </summary>
    /// <param name="path">The file path.</param>
    /// <param name="bytes">The data.</param>
    /// <param name="cancellationToken">Cancellation token</param>
    Task WriteAllBytesAsync(string path, byte[] bytes, CancellationToken cancellationToken);

    /// <summary>
    /// Determines whether the specified file or directory exists.
    /// </summary>
    /// <param name="path">The path to check.</param>
    /// <returns>True if the specified file or directory exists; otherwise, false.</returns>
    bool Exists(string path);
}
