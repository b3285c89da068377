/*
 * Identifies a database record by its integer Id together with the server it belongs to, so equal
 * Ids from different servers stay distinct; only derived types can construct one.
 */
using System;
using Telvonex.ClientCommunication.Servers;

namespace Client.Common
{
    public class DbId : IEquatable<DbId>
    {
        protected DbId(int databaseId, ServerId serverId)
        {
            DatabaseId = databaseId;
            ServerId = serverId;
        }

        public int DatabaseId { get; private set; }
        public ServerId ServerId { get; private set; }

        /// <summary>
        /// Handles null on either side before calling Equals, so two null references compare equal
        /// and a single null compares unequal.
        /// </summary>
        public static bool operator ==(DbId left, DbId right)
        {
            if (ReferenceEquals(left, null) && ReferenceEquals(right, null))
                return true;
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
                return false;
            return left.Equals(right);
        }

        public static bool operator !=(DbId left, DbId right)
        {
            return !(left == right);
        }

        public bool Equals(DbId other)
        {
            return other is not null && DatabaseId == other.DatabaseId && ServerId == other.ServerId;
        }

        public override bool Equals(object obj)
        {
            return obj is DbId dbId && this.Equals(dbId);
        }

        public override int GetHashCode()
        {
            return DatabaseId ^ ServerId.GetHashCode();
        }

        /// <summary>
        /// Produces the server text and the Id joined by a colon, ending in ":42" for Id 42.
        /// </summary>
        public override string ToString()
        {
            return ServerId.ToString() + ":" + DatabaseId.ToString();
        }
    }
}
