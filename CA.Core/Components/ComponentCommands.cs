namespace CA.Core.Components
{
    /// <summary>A component's commands; null where the metadata names none.</summary>
    public class ComponentCommands
    {
        public ComponentCommand Uninstall { get; set; }
    }
}
