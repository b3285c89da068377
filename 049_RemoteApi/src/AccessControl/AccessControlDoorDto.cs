namespace WindowsClientApi.AccessControl
{
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    ///     DTO object for an access control door.
    /// </summary>
    [DataContract]
    public class AccessControlDoorDto : DBDto
    {
        /// <summary>
        /// Id and version are required here, unlike the nullable form that RecipientDto uses.
        /// </summary>
        public AccessControlDoorDto(int id, int version, string name, string token)
            : base(id, version)
        {
            Name = name;
            Token = token;
        }

        /// <summary>
        ///     Name of the door. This is not the same as it's owner's stream name.
        /// </summary>
        [DataMember]
        public string Name { get; private set; }

        /// <summary>
        ///     Door identifier.
        /// </summary>
        [DataMember]
        public string Token { get; private set; }
    }
}
