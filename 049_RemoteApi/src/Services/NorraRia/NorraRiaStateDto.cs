/*
 * Reports the deployment agent's state together with two URIs, VmsUri and RegistrationUri; all
 * three are fixed at construction.
 */
using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.Services.TelvonexConnect;

namespace WindowsClientApi.Services.NorraRia
{
    [DataContract]
    public class NorraRiaStateDto : Dto
    {
        /// <summary>
        /// No server id reaches the base here, so the parameterless Dto constructor is used.
        /// </summary>
        public NorraRiaStateDto(DeploymentAgentStateDto deploymentAgentState, Uri vmsUri, Uri registrationUri)
        {
            DeploymentAgentState = deploymentAgentState;
            VmsUri = vmsUri;
            RegistrationUri =registrationUri;
        }

        [DataMember]
        public DeploymentAgentStateDto DeploymentAgentState { get; private set; }

        [DataMember]
        public Uri VmsUri { get; private set; }

        [DataMember]
        public Uri RegistrationUri { get; private set; }

    }
}
