using System;

namespace Telvonex.ClientCommunication.Servers
{
    /// <summary>
    /// Identifies an organization of the remote access (v2) service; the service names it by a string.
    /// </summary>
    public readonly struct OrganizationId : IEquatable<OrganizationId>
    {
        public static readonly OrganizationId Empty = new OrganizationId(null);

        private readonly string value;

        public OrganizationId(string value)
        {
            this.value = value;
        }

        public bool IsEmpty() => string.IsNullOrEmpty(value);

        public static implicit operator OrganizationId(string value) => new OrganizationId(value);

        public static implicit operator string(OrganizationId id) => id.value;

        public static bool operator ==(OrganizationId left, OrganizationId right) => left.Equals(right);

        public static bool operator !=(OrganizationId left, OrganizationId right) => !left.Equals(right);

        public bool Equals(OrganizationId other) => string.Equals(value ?? string.Empty, other.value ?? string.Empty, StringComparison.Ordinal);

        public override bool Equals(object obj) => obj is OrganizationId other && Equals(other);

        public override int GetHashCode() => (value ?? string.Empty).GetHashCode();

        public override string ToString() => value ?? string.Empty;
    }
}
