using System;
using System.Globalization;

namespace Telvonex.ClientCommunication.Servers
{
    /// <summary>
    /// Identifies a remote access (v2) server in the remote access inventory.
    /// </summary>
    public readonly struct InventoryId : IEquatable<InventoryId>
    {
        public static readonly InventoryId Empty = new InventoryId(Guid.Empty);

        private readonly Guid value;

        public InventoryId(Guid value)
        {
            this.value = value;
        }

        public bool IsEmpty => value == Guid.Empty;

        public static explicit operator InventoryId(Guid value) => new InventoryId(value);

        public static explicit operator Guid(InventoryId id) => id.value;

        public static bool operator ==(InventoryId left, InventoryId right) => left.Equals(right);

        public static bool operator !=(InventoryId left, InventoryId right) => !left.Equals(right);

        public bool Equals(InventoryId other) => value == other.value;

        public override bool Equals(object obj) => obj is InventoryId other && Equals(other);

        public override int GetHashCode() => value.GetHashCode();

        public override string ToString() => value.ToString("D", CultureInfo.InvariantCulture);
    }
}
