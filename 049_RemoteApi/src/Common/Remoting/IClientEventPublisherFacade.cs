using System.Collections.Generic;
using System.ServiceModel;
using WindowsClientApi.Common.RemoteEvents;

namespace WindowsClientApi.Common.Remoting
{
    /// <summary>
    /// Interface for the client event service.
    /// Supports pushing multiple events to the client.
    /// </summary>
    [Acm]
    [ServiceContract(SessionMode = SessionMode.Required)]
    public interface IClientEventPublisherFacade
    {
        /// <summary>
        /// The contract requires a session, so events are pushed over an established client session
        /// and a list can carry several events in one call.
        /// </summary>
        [OperationContract]
        void PublishClientEvents(IList<SerializedEventDto> events);
    }
}
