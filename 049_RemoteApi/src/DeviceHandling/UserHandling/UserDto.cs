using WindowsClientApi.Common;
using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.UserHandling
{
    /// <summary>Data transfer object class containing information about an user that exist on a device.</summary>
    [DataContract]
    public class UserDto : Dto
    {
        /// <summary>
        /// The user name
        /// </summary>
        [DataMember]
        public string UserName { get; private set; }

        /// <summary>
        /// The password of the user
        /// </summary>
        /// <remarks>
        /// It might be possible that the device cannot return the users password. In that case this
        /// property will be an empty string.
        /// </remarks>
        [DataMember]
        public string Password { get; private set; }

        /// <summary>
        /// The user role
        /// </summary>
        [DataMember]
        public UserRole Role { get; private set; }

        /// <summary>
        /// Is this user allowed to control PTZ on the device
        /// </summary>
        [DataMember]
        public bool IsControllingPtz { get; private set; }

        /// <summary>
        /// Is this user the user being used by the server
        /// </summary>
        [DataMember]
        public bool IsUsedByServer { get; private set; }

        /// <summary>
        /// Is this user the user being used by a Telvonex recorder
        /// </summary>
        [DataMember]
        public bool IsUsedByTelvonexRecorder { get; private set; }

        /// <summary>Initializes the data transfer object</summary>
        /// <param name="userName">The user name</param>
        /// <param name="password">The password of the user</param>
        /// <param name="role">The user role</param>
        /// <param name="isControllingPtz">Is the user allowed to control PTZ on the device</param>
        /// <param name="isUsedByServer">Is this user the user being used by the server</param>
        public UserDto(string userName, UserRole role, bool isControllingPtz, bool isUsedByServer, string password = null)
        {
            // Whitespace-only names are rejected. The password is optional and defaults to null,
            // so null means the caller did not supply one.
            if (string.IsNullOrWhiteSpace(userName))
                throw new ArgumentException("UserName parameter cannot be null or empty", "userName");

            UserName = userName;
            Password = password;
            Role = role;
            IsControllingPtz = isControllingPtz;
            IsUsedByServer = isUsedByServer;
        }

        /// <summary>Initializes the data transfer object for a user that a Telvonex recorder may use</summary>
        public UserDto(string userName, UserRole role, bool isControllingPtz, bool isUsedByServer, bool isUsedByTelvonexRecorder, string password)
            : this(userName, role, isControllingPtz, isUsedByServer, password)
        {
            IsUsedByTelvonexRecorder = isUsedByTelvonexRecorder;
        }
    }
}
