namespace Telvonex.Onvif
{
    using Telvonex.Core.Contracts;
    using System;

    /// <summary>
    /// Base class for an ONVIF devices entity id, for example a PTZ preset.
    /// </summary>
    /// <remarks>
    /// ONVIF defines a "reference token" type, which we use for our common
    /// <see cref="OnvifEntityId"/>.
    /// </remarks>
    public abstract class OnvifEntityId : IEquatable<OnvifEntityId>
    {
        private readonly string token;

        /// <summary>
        /// Initializes a new <see cref="OnvifEntityId"/> instance.
        /// </summary>
        protected OnvifEntityId(string token)
        {
            // A null token is rejected here, so Token, Equals and GetHashCode can use it without
            // null checks; an empty token is still accepted.
            Asserter.Requires(token != null);

            this.token = token;
        }

        /// <summary>
        /// The token used by the device to identify this entity.
        /// </summary>
        public string Token
        {
            get { return this.token; }
        }

        /// <inheritdoc/>
        public static bool operator ==(OnvifEntityId id1, OnvifEntityId id2)
        {
            // Using .Equals will be more clear here when null values are used
            return System.Object.Equals(id1, id2);
        }

        /// <inheritdoc/>
        public static bool operator !=(OnvifEntityId id1, OnvifEntityId id2)
        {
            return !(id1 == id2);
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            // Delegates to the typed Equals, so ids of different subclasses with the same token
            // are never equal.
            return obj is OnvifEntityId && this.Equals((OnvifEntityId)obj);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Hashes the token only; a NodeId and a PresetId with the same token collide, but
            // Equals still tells them apart by type.
            return this.Token.GetHashCode();
        }

        /// <inheritdoc/>
        public bool Equals(OnvifEntityId other)
        {
            // Compares tokens ordinally, so tokens differing only in case are distinct ids.
            return null != other &&
                this.GetType() == other.GetType() &&
                this.Token.Equals(other.Token, StringComparison.Ordinal);
        }
    }
}
