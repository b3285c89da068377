/*
 * Whole-file text reading and writing, existence checks and deletion, each by path.
 */
namespace DatabaseManagement.Wrappers;

public interface IFileWrapper
{
    string ReadAllText(string path);

    void WriteAllText(string path, string contents);

    bool Exists(string path);

    void Delete(string path);
}
