using Telvonex.Acs.ServiceApi.AsyncApi.Annotations;
using Telvonex.Acs.ServiceApi.AsyncApi.Channel;

namespace Lannetor.Component.Core.Data.Database.Nats.UserManagement;

/// <summary>
/// Requests to the ACS server about the component's database user and databases.
/// </summary>
[Channel("acs.userManagement.v1")]
public interface IUserManagementRequestsChannel : IChannel
{
}
