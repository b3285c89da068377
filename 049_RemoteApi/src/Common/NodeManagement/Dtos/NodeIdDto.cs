using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.NodeManagement.Dtos
{
    /// <summary>
    /// Value type for node identity: two instances with the same Guid are equal and hash alike, so
    /// it can be used as a dictionary key.
    /// </summary>
    [DataContract]
    public class NodeIdDto : IEquatable<NodeIdDto>
    {
        public NodeIdDto(Guid id)
        {
            Id = id;
        }

        /// <summary>
        /// Set only by the constructor or on deserialization, which keeps the hash code stable
        /// while the instance is in a hash set.
        /// </summary>
        [DataMember]
        public Guid Id { get; private set; }

        /// <inheritdoc />
        public bool Equals(NodeIdDto other)
        {
            // A null argument is never equal, even to an instance holding Guid.Empty.
            if (other != null)
            {
                return Id.Equals(other.Id);
            }
            return false;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // Any object that is not a NodeIdDto, including null, compares unequal.
            return Equals(obj as NodeIdDto);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // ReSharper disable once NonReadonlyMemberInGetHashCode
            return Id.GetHashCode();
        }

        /// <summary>
        /// Compares to <see cref="NodeIdDto"/> objects for equality.
        /// </summary>
        /// <param name="obj1">The first object to compare.</param>
        /// <param name="obj2">The second object to compare.</param>
        /// <returns><c>True</c> if the objects are equal; otherwise <c>False</c>.</returns>
        public static bool operator ==(NodeIdDto obj1, NodeIdDto obj2)
        {
            // object.Equals treats two nulls as equal and one null as unequal before calling the
            // virtual Equals, so == never throws on null.
            return object.Equals(obj1, obj2);
        }

        /// <summary>
        /// Compares to <see cref="NodeIdDto"/> objects for inequality.
        /// </summary>
        /// <param name="obj1">The first object to compare.</param>
        /// <param name="obj2">The second object to compare.</param>
        /// <returns><c>True</c> if the objects are not equal; otherwise <c>False</c>.</returns>
        public static bool operator !=(NodeIdDto obj1, NodeIdDto obj2)
        {
            // Defined through == so the two operators cannot disagree.
            return !(obj1 == obj2);
        }
    }
}
