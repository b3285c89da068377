using System.Collections.Immutable;
using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.Common;

/// <summary>
/// JSON files and folders of the component's data path; a missing or unreadable file reads as a new T.
/// </summary>
public class FileService(ILogger<FileService> logger) : IFileService
{
    public T ReadFromFile<T>(string filePath) where T : new()
    {
        try
        {
            return File.Exists(filePath) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(filePath)) ?? new T() : new T();
        }
        catch (Exception ex) when (ex is IOException or JsonException or UnauthorizedAccessException)
        {
            logger.LogWarning(ex, "Could not read {FilePath}.", filePath);
            return new T();
        }
    }

    public void SaveToFile<T>(T genericObject, string filePath)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath))!);
        File.WriteAllText(filePath, JsonConvert.SerializeObject(genericObject, Formatting.Indented));
    }

    public bool TryGetSubdirectories(string path, out ImmutableList<string> subdirectories)
    {
        subdirectories = Directory.Exists(path) ? Directory.GetDirectories(path).ToImmutableList() : ImmutableList<string>.Empty;
        return Directory.Exists(path);
    }

    public bool TryCreateDirectory(string path, out DirectoryInfo directoryInfo)
    {
        try
        {
            directoryInfo = Directory.CreateDirectory(path);
            return true;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            logger.LogWarning(ex, "Could not create {Path}.", path);
            directoryInfo = new DirectoryInfo(path);
            return false;
        }
    }

    public bool TryDeleteDirectory(string path, bool recursive)
    {
        try
        {
            Directory.Delete(path, recursive);
            return true;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            logger.LogWarning(ex, "Could not delete {Path}.", path);
            return false;
        }
    }

    public Task WriteAllBytesAsync(string path, byte[] bytes, CancellationToken cancellationToken) => File.WriteAllBytesAsync(path, bytes, cancellationToken);

    public bool Exists(string path) => File.Exists(path);

    public void Dispose()
    {
    }
}
