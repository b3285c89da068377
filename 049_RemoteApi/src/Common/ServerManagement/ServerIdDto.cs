#region

using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

#endregion

namespace WindowsClientApi.Common.ServerManagement
{
    /// <summary>
    /// Identity is the server id alone. Two instances with the same id are equal and hash alike, so
    /// this type can key dictionaries and sets.
    /// </summary>
    [DataContract]
    public class ServerIdDto : Dto, IEquatable<ServerIdDto>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServerIdDto"/> class.
        /// </summary>
        /// <param name="serverId">
        /// The server id.
        /// </param>
        public ServerIdDto(Guid serverId)
            : base(serverId)
        {
        }

        /// <summary>
        /// Implicit converts from <see cref="Guid"/> to a <see cref="ServerIdDto"/>
        /// </summary>
        /// <param name="serverId"> The Guid to convert </param>
        /// <returns> A <see cref="ServerIdDto"/> </returns>
        [SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates",
            Justification = "Not intended to be used by other languages than C#.")]
        public static implicit operator ServerIdDto(Guid serverId)
        {
            // Lets a Guid be passed wherever a ServerIdDto is expected; each conversion allocates
            // a new instance.
            return new ServerIdDto(serverId);
        }

        #region Implementation of IEquatable<ServerIdDto>

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
        /// </returns>
        /// <param name="other">
        /// An object to compare with this object.
        /// </param>
        public bool Equals(ServerIdDto other)
        {
            // Null is never equal, and subclass instances also compare by id.
            return other != null && ServerId.Equals(other.ServerId);
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>. </param>
        /// <filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            // The as cast turns anything that is not a ServerIdDto, including null, into false.
            return Equals(obj as ServerIdDto);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            return ServerId.GetHashCode();
        }

        /// <summary>
        /// Returns whether the provided objects are equal.
        /// </summary>
        /// <param name="obj1">The first object </param>
        /// <param name="obj2">The second object</param>
        /// <returns>Whether the provided objects are considered equal</returns>
        public static bool operator == (ServerIdDto obj1, ServerIdDto obj2)
        {
            // This resolves to the static object.Equals, which handles two nulls or one null
            // before calling the override. Writing obj1 == obj2 here would recurse.
            return Equals(obj1, obj2);
        }

        /// <summary>
        /// Returns whether the provided objects are unequal.
        /// </summary>
        /// <param name="obj1">The first object </param>
        /// <param name="obj2">The second object</param>
        /// <returns>Whether the provided objects are not equal</returns>
        public static bool operator != (ServerIdDto obj1, ServerIdDto obj2)
        {
            return !(obj1 == obj2);
        }

        #endregion
    }
}
