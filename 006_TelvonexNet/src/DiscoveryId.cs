using System;

namespace Telvonex.Net
{
    /// <summary>
    /// Identity of a discovered device (its upper-case serial number); equal ids are the same device.
    /// </summary>
    public sealed class DiscoveryId : IEquatable<DiscoveryId>
    {
        public DiscoveryId(string value)
        {
            Value = value ?? string.Empty;
        }

        public string Value { get; }

        public bool Equals(DiscoveryId other) => other != null && string.Equals(Value, other.Value, StringComparison.Ordinal);

        public override bool Equals(object obj) => Equals(obj as DiscoveryId);

        public override int GetHashCode() => StringComparer.Ordinal.GetHashCode(Value);

        public override string ToString() => Value;
    }
}
