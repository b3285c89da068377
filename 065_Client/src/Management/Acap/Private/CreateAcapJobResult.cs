/*
 * Immutable outcome of creating an ACAP install job on one server. By default the job handle is
 * null and IsCreated is false, so a not-created result needs only the server id.
 */
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.DeviceHandling.Acap;

namespace Client.Management.Acap.Private
{
    internal class CreateAcapJobResult
    {
        public CreateAcapJobResult(ServerId serverId, AcapInstallJobHandleDto jobHandle = null, bool isCreated = false)
        {
            ServerId = serverId;
            JobHandle = jobHandle;
            IsCreated = isCreated;
        }

        public ServerId ServerId { get; private set; }
        public AcapInstallJobHandleDto JobHandle { get; private set; }
        public bool IsCreated { get; private set; }
    }
}
