/*
 * Contract through which a server, passing its own Guid, pushes a batch of serialized events in
 * one call.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using WindowsClientApi.Common.RemoteEvents;

namespace WindowsClientApi.Common.ClientRemoteFacades
{

    public interface IServerEventPublisherFacade
    {
        [OperationContract]
        void SendEvents(Guid serverId, IList<SerializedEventDto> events);
    }
}
