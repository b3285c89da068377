using WindowsClientApi.Common;

namespace Telvonex.ClientCommunication.Connection.Private.EventHandling
{
    /// <summary>
    /// Ways to publish a server (data) event
    /// </summary>
    internal interface IServerEventMessenger
    {
        /// <summary>
        /// Publish a data event
        /// </summary>
        /// <param name="serverEvent">The event</param>
        void Publish(ServerEventArgs serverEvent);
    }
}
