namespace WindowsClientApi.AccessControl
{
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    ///     Direction of an Access Control Point.
    /// </summary>
    [DataContract]
    public enum AccessControlPointDirection
    {
        /// <summary>
        /// Undefined is zero, so a missing or default value reads as Undefined.
        /// </summary>
        [EnumMember] Undefined = 0,
        [EnumMember] In = 1,
        [EnumMember] Out = 2
    }

    /// <summary>
    ///     DTO object for an access control point.
    /// </summary>
    [DataContract]
    public class AccessControlPointDto : DBDto
    {
        /// <summary>
        /// Embeds the whole door object, so a point sent on its own carries its door.
        /// </summary>
        public AccessControlPointDto(int id, int version, string name, string token, AccessControlDoorDto door,
            AccessControlPointDirection direction)
            : base(id, version)
        {
            Name = name;
            Token = token;
            Door = door;
            Direction = direction;
        }

        /// <summary>
        ///     Name of the control point. This is not the same as the owner's (reader) stream name.
        /// </summary>
        [DataMember]
        public string Name { get; private set; }

        /// <summary>
        ///     Control point identifier within the System the control point is reachable.
        /// </summary>
        [DataMember]
        public string Token { get; private set; }

        /// <summary>
        ///     The door this control point is connected to.
        /// </summary>
        [DataMember]
        public AccessControlDoorDto Door { get; private set; }

        /// <summary>
        ///     Direction of the control point. Pos 1 or 2 of the control point. 0 is not defined. Unknown case, I.e. Direction is
        ///     not known.
        /// </summary>
        [DataMember]
        public AccessControlPointDirection Direction { get; private set; }
    }
}
