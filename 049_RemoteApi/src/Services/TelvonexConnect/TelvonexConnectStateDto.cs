using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.TelvonexConnect
{
    /// <summary>
    /// State of the deployment agent and the addresses it was registered with, as returned by
    /// ITelvonexConnectFacade.GetStateAsync.
    /// </summary>
    [DataContract]
    public class TelvonexConnectStateDto : Dto
    {
        public TelvonexConnectStateDto(DeploymentAgentStateDto deploymentAgentState, Uri vmsUri, Uri registrationUri)
        {
            DeploymentAgentState = deploymentAgentState;
            VmsUri = vmsUri;
            RegistrationUri = registrationUri;
        }

        [DataMember]
        public DeploymentAgentStateDto DeploymentAgentState { get; private set; }

        [DataMember]
        public Uri VmsUri { get; private set; }

        [DataMember]
        public Uri RegistrationUri { get; private set; }
    }
}
