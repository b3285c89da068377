using System.IO;
using CA.Core.Components.Metadata.Model;

namespace CA.Core.Components
{
    public interface IComponentMetadataParser
    {
        /// <summary>The metadata of the component installed in the folder, or null when it has none.</summary>
        ComponentMetadata ParseMetadata(DirectoryInfo componentDirectory);
    }
}
