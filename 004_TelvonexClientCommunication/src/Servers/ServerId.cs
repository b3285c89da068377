using System;
using System.Globalization;
using WindowsClientApi.Common.ServerManagement;

namespace Telvonex.ClientCommunication.Servers
{
    /// <summary>
    /// Identifies a server the client is connected to (the server's guid, as in Dto.ServerId).
    /// </summary>
    public readonly struct ServerId : IEquatable<ServerId>
    {
        /// <summary>
        /// No server; what an unset id or a server that sent no id reads as.
        /// </summary>
        public static readonly ServerId Empty = new ServerId(Guid.Empty);

        /// <summary>
        /// Stands for the currently selected server (or all servers, to whoever broadcasts).
        /// </summary>
        public static readonly ServerId CurrentOrBroadcast = new ServerId(new Guid("ffffffff-ffff-ffff-ffff-ffffffffffff"));

        private readonly Guid value;

        public ServerId(Guid value)
        {
            this.value = value;
        }

        /// <summary>The server's id as a Guid.</summary>
        public Guid Value => value;

        public static implicit operator ServerId(Guid value) => new ServerId(value);

        public static implicit operator Guid(ServerId serverId) => serverId.value;

        public static implicit operator ServerIdDto(ServerId serverId) => new ServerIdDto(serverId.value);

        public static bool operator ==(ServerId left, ServerId right) => left.Equals(right);

        public static bool operator !=(ServerId left, ServerId right) => !left.Equals(right);

        // A server id compared with a Guid (a DTO's ServerId) compares the guids.
        public static bool operator ==(ServerId left, Guid right) => left.value == right;

        public static bool operator !=(ServerId left, Guid right) => left.value != right;

        public static bool operator ==(Guid left, ServerId right) => left == right.value;

        public static bool operator !=(Guid left, ServerId right) => left != right.value;

        public bool Equals(ServerId other) => value == other.value;

        public override bool Equals(object obj) => obj is ServerId other && Equals(other);

        public override int GetHashCode() => value.GetHashCode();

        public override string ToString() => value.ToString("D", CultureInfo.InvariantCulture);
    }
}
