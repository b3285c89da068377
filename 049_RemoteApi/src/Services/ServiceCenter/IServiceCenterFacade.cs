using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.ServiceCenter
{

    /// <summary>
    /// Members are serialized by their names through EnumMember, so renaming one breaks callers on
    /// the other side of the contract, while reordering does not. A new state needs its own
    /// EnumMember, or it cannot be sent.
    /// </summary>
    [DataContract]
    public enum DeploymentManagerState
    {
        // The state is available and identical to remote
        [EnumMember] Installed,
        // The state is available but doesn't match remote
        [EnumMember] Uninstalled,
        // The state isn't available because SC isn't installed manually via a deb package
        [EnumMember] ExternallyInstalled,
        //the state isn't available because SC got a bad response from remote
        [EnumMember] Failed
    }


#pragma warning disable 1591
    /// <summary>
    ///     Provides functionality to work with deployment through the remote service and the local Service Center.
    /// </summary>
    [ServiceContract]
    public interface IServiceCenterFacade
    {
        /// <summary>
        /// Gets remoteconfig.xml state
        /// </summary>
        Task<DeploymentManagerState> GetStateAsync(ServerIdDto serverId, CancellationToken ct);

        /// <summary>
        /// Change state of remoteconfig.xml
        /// </summary>
        Task ChangeStateToAsync(ServerIdDto serverId, DeploymentManagerState deploymentManagerState, CancellationToken ct);
    }
#pragma warning restore 1591
}
