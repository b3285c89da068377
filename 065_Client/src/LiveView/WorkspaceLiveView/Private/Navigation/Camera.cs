/*
 * Holds a camera's integer id together with the ServerId of its server. Both are set once in the
 * constructor.
 */
using Telvonex.ClientCommunication.Servers;
using Client.LiveView.Views.Data;

namespace Client.LiveView.WorkspaceLiveView.Private.Navigation
{
    public class Camera
    {
        public Camera(int id, ServerId serverId)
        {
            Id = id;
            ServerId = serverId;
        }

        public int Id { get; private set; }

        public ServerId ServerId { get; private set; }
    }
}
