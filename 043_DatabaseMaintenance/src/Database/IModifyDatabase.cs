/*
 * Declares one asynchronous change, addressed by database file name rather than connection string.
 */
namespace DatabaseMaintenance.Database
{
    using System.Threading.Tasks;

    public interface IModifyDatabase
    {
      
        Task ClearServerIdAsync(string databaseFileName);
    }
}
