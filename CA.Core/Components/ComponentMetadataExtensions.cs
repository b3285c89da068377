using CA.Core.Components.Metadata.Model;

namespace CA.Core.Components
{
    public static class ComponentMetadataExtensions
    {
        public static ComponentContext ToComponentContext(this ComponentMetadata metadata) => new ComponentContext(metadata.Id);
    }
}
