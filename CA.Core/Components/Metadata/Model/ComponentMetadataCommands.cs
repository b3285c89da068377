using System.Runtime.Serialization;

namespace CA.Core.Components.Metadata.Model
{
    /// <summary>Command lines of a component, relative to its folder, e.g. "Uninstall.exe --quiet".</summary>
    [DataContract]
    public class ComponentMetadataCommands
    {
        [DataMember(Name = "uninstall")]
        public string Uninstall { get; set; }
    }
}
