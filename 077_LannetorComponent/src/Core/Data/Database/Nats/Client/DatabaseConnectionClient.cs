using Lannetor.Component.Core.Data.Database.Exceptions;
using Lannetor.Component.Core.Data.Database.Nats.UserManagement;
using Lannetor.Component.Shared;
using Telvonex.Acs.ServiceApi.AsyncApi.Client;
using Telvonex.Acs.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Lannetor.Component.Core.Data.Database.Nats.Client;

/// <summary>
/// Asks the ACS server over NATS for the component's PostgreSQL user and databases, and has it
/// create the component database ("telvonex_lannetor_" + the short name) when it is missing.
/// </summary>
public class DatabaseConnectionClient(IUserClient userClient) : IDatabaseConnectionClient
{
    public const string DatabaseName = "audio_manager_pro_component_db";

    public async Task<GetUserDataReply> GetConnectionDataAsync()
    {
        var requester = userClient.GetRequester<IUserManagementRequestsChannel, GetUserDataRequest, GetUserDataReply>();
        var reply = await requester.RequestAsync(new GetUserDataRequest { ComponentId = Constants.ComponentId });
        if (!ReplyStatusCode.IsOk(reply.ReplyStatus.StatusCode))
        {
            throw new DatabaseException($"Could not get the database user: {reply.ReplyStatus.StatusMessage}");
        }

        return reply;
    }

    public async Task<string> CreateDatabaseAsync()
    {
        var requester = userClient.GetRequester<IUserManagementRequestsChannel, CreateDatabaseRequest, CreateDatabaseReply>();
        var reply = await requester.RequestAsync(new CreateDatabaseRequest { ComponentId = Constants.ComponentId, DatabaseName = DatabaseName });
        if (!ReplyStatusCode.IsOk(reply.ReplyStatus.StatusCode))
        {
            throw new DatabaseException($"Could not create the database {DatabaseName}: {reply.ReplyStatus.StatusMessage}");
        }

        return reply.FullName;
    }
}
