/*
 * Extends the connection-info reader with changes: adding or removing a user and setting a new
 * port.
 */
using DatabaseManagement.Connection.Models;

namespace DatabaseManagement.Connection;

public interface IConnectionInfoService : IConnectionInfoProvider
{
    void AddUser(User user);
    void RemoveUser(User user);
    void UpdatePort(int newPort);
}
