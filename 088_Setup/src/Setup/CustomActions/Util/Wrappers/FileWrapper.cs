/*
 * Forwards to File.WriteAllText, which creates or overwrites the file.
 */
namespace Setup.CustomActions.Util.Wrappers
{
    internal class FileWrapper : IFileWrapper
    {
        public void WriteAllText(string path, string contents)
        {
            System.IO.File.WriteAllText(path, contents);
        }
    }
}
