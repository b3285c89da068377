using DatabaseManagement.Connection.Models;

namespace DatabaseManagement.Configuration;

/// <summary>
/// Reads and changes PostgreSqlInfo.json; readers see the changes through Get.
/// </summary>
public interface IPostgreSqlInfoService : IPostgreSqlInfoProvider
{
    void AddUser(User user);

    void RemoveUser(User user);

    void UpdatePort(int newPort);
}
