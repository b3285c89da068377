namespace CA.Core.FileSystem
{
    /// <summary>System.IO.File behind an interface.</summary>
    public interface IFileWrapper
    {
        bool Exists(string path);

        string ReadAllText(string path);
    }
}
