/*
 * Database operations that Commander uses for uninstall, start and backup.
 */
namespace SmartSearchCore
{
    public interface IStorage
    {
        void Remove();
        void Move();
        int Backup(string backupPath);
    }
}
