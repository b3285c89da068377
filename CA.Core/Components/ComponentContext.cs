namespace CA.Core.Components
{
    /// <summary>What a component's command is told about the component (in the environment variable COMPONENT_ID).</summary>
    public class ComponentContext
    {
        public ComponentContext(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }
}
