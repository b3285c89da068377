using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.Components
{
    /// <summary>
    /// A component installed on a server.
    /// </summary>
    [DataContract]
    public class ComponentGetResponseDto : Dto
    {
        public ComponentGetResponseDto(Guid serverId, string id, string name, Version version, ComponentStatusDto status, string publisher,
            bool isVerified, bool isDisabled, bool requiresInternet, bool useNatsStatus, Version bundledVersion)
            : base(serverId)
        {
            Id = id;
            Name = name;
            Version = version;
            Status = status;
            Publisher = publisher;
            IsVerified = isVerified;
            IsDisabled = isDisabled;
            RequiresInternet = requiresInternet;
            UseNatsStatus = useNatsStatus;
            BundledVersion = bundledVersion;
        }

        [DataMember]
        public string Id { get; private set; }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public Version Version { get; private set; }

        [DataMember]
        public ComponentStatusDto Status { get; private set; }

        [DataMember]
        public string Publisher { get; private set; }

        /// <summary>
        /// Whether the component file was signed with a certificate the server trusts.
        /// </summary>
        [DataMember]
        public bool IsVerified { get; private set; }

        [DataMember]
        public bool IsDisabled { get; private set; }

        [DataMember]
        public bool RequiresInternet { get; private set; }

        /// <summary>
        /// Whether the component reports its status itself (over NATS), so status events carry it.
        /// </summary>
        [DataMember]
        public bool UseNatsStatus { get; private set; }

        /// <summary>
        /// The version that came with the server's installer; null for components installed later.
        /// </summary>
        [DataMember]
        public Version BundledVersion { get; private set; }
    }
}
