#region Import Directives

using System;
using System.Runtime.Serialization;

#endregion

namespace WindowsClientApi.Common
{
    /// <summary>
    /// Used to carry an Integer value for an entities Id field, used for identification
    /// when transferring data Dtos over WCF.
    /// </summary>
    [DataContract]    
    public class IdDto : Dto, IEquatable<IdDto>
    {
        public IdDto(Guid serverId, int id) : base(serverId)
        {
            Id = id;
        }

        /// <summary>
        /// The server id is read from Dto.ServerGuid at construction.
        /// </summary>
        public IdDto(int id)
        {
            Id = id;
        }


        /// <summary>
        /// Method created for the deserializer to work.
        /// </summary>
        private IdDto()
        {
        }


        [DataMember]
        public int Id { get; private set; }

        /// <summary>
        /// Equality needs both ServerId and Id to match. The same Id from two servers is not equal.
        /// </summary>
        public static bool operator==(IdDto x, IdDto y)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(x, null) && ReferenceEquals(y, null))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)x == null))
            {
                return false;
            }

            // x is not null here. Equals returns false when y is null.
            return x.Equals(y);
        }

        public static bool operator!=(IdDto x, IdDto y)
        {
            return !(x == y);
        }

        public override bool Equals(Object obj)
        {
            // Objects that are not an IdDto become null and compare unequal.
            return Equals(obj as IdDto);
        }

        public override int GetHashCode()
        {
            // Uses the same two fields as Equals, so equal instances hash alike.
            return Id.GetHashCode() ^ ServerId.GetHashCode();
        }

        public bool Equals(IdDto other)
        {
            // This uses the overloaded operator. For a null other, the both-null branch returns
            // true, which stops the recursion.
            if (other == null)
            {
                return false;
            }
            return (ServerId == other.ServerId && Id == other.Id);
        }
    }
}
