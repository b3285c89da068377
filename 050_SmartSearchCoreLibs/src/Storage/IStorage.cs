/*
 * Backs up component storage to a path, returning an exit code, and removes storage.
 */
namespace SmartSearchCore.Libs.Storage
{
    public interface IStorage
    {
        int Backup(string backupPath);

        void Remove();
    }
}
