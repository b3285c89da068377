using System.Runtime;
using System.Runtime.Serialization;

namespace ExternalApi.AcsApi.Services.OnScreenControls.Dtos
{
    /// <summary>
    /// Defines the types of user roles that a client of the API is using for the on-screen controls.
    /// </summary>
    [DataContract]
    public enum UserTypeDto
    {
        /// <summary>
        /// Admin user type.
        /// </summary>
        [EnumMember]
        Admin,
        /// <summary>
        /// Operator user type.
        /// </summary>
        [EnumMember]
        Operator,
        /// <summary>
        /// Event user type.
        /// </summary>
        [EnumMember]
        Event,
        /// <summary>
        /// PTZ user type.
        /// </summary>
        [EnumMember]
        Ptz
    }
}
