/*
 * Declares a single accessor that returns the current ConnectionInfo.
 */
using DatabaseManagement.Connection.Models;

namespace DatabaseManagement.Connection;

public interface IConnectionInfoProvider
{
    ConnectionInfo Get();
}
