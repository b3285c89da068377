/*
 * Requests connection user data and database creation; neither call accepts a cancellation token.
 */
using Lannetor.Component.Core.Data.Database.Nats.UserManagement;

namespace Lannetor.Component.Core.Data.Database.Nats.Client;

public interface IDatabaseConnectionClient
{
    Task<GetUserDataReply> GetConnectionDataAsync();

    Task<string> CreateDatabaseAsync();
}
