#define CODE_ANALYSIS

namespace Client.Common.Cameras
{
    using Telvonex.ClientCommunication.Servers;

    /// <summary>
    /// A Camera contains information about a camera.
    /// </summary>
    public class Camera
    {
        /// <summary>
        /// Initializes a new instance of the Camera class.
        /// </summary>
        /// <param name="id">The camera ID.</param>
        /// <param name="serverId">The server ID.</param>
        /// <param name="name">A camera name.</param>
        public Camera(int id, ServerId serverId, string name)
        {
            // The values are set only here and exposed through private setters, so a Camera is not
            // changed after construction.
            this.Id = id;
            this.ServerId = serverId;
            this.Name = name;
        }

        /// <summary>
        /// Gets the camera id.
        /// </summary>
        public int Id { get; private set; }

        /// <summary>
        /// Gets the server id.
        /// </summary>
        public ServerId ServerId { get; private set; }

        /// <summary>
        /// Gets the camera name.
        /// </summary>
        public string Name { get; private set; }
    }
}
