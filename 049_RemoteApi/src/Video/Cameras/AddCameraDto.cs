/*
 * Request to add one camera to a server. The server id goes to the Dto base constructor, and the
 * camera's address, port, video source number, display name, login and interface id are held
 * read-only. When the serializer reads a request it sets these private setters directly and does
 * not run the constructor.
 */
using WindowsClientApi.Common;
using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Cameras
{
    [DataContract]
    public class AddCameraDto : Dto
    {
        /// <summary>
        /// Nothing is validated here: values are stored as given, including null strings or a port
        /// of 0.
        /// </summary>
        public AddCameraDto (
            Guid serverId,
            string address,
            int port,
            int videoSource,
            string name,
            string userName,
            string password,
            string interfaceId
        )
            : base (serverId)
        {
            this.Address = address;
            this.Port = port;
            this.VideoSource = videoSource;
            this.Name = name;
            this.UserName = userName;
            this.Password = password;
            this.InterfaceId = interfaceId;
        }

        [DataMember]
        public string Address { get; private set; }

        [DataMember]
        public int Port { get; private set; }

        [DataMember]
        public int VideoSource { get; private set; }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public string UserName { get; private set; }

        [DataMember]
        public string Password { get; private set; }

        /// <summary>
        /// InterfaceId is a data member, so it is serialized with the rest of the request.
        /// </summary>
        [DataMember]
        public string InterfaceId { get; private set; }
    }
}
