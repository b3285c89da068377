using System.Runtime.Serialization;

namespace CA.Core.Components.Metadata.Model
{
    /// <summary>The metadata file of an installed component (or plug-in): its id and its commands.</summary>
    [DataContract]
    public class ComponentMetadata
    {
        /// <summary>The component's id; also its database user name.</summary>
        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "commands")]
        public ComponentMetadataCommands Commands { get; set; }
    }
}
