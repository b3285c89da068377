namespace CA.Core.Nvr
{
    /// <summary>
    /// Tells whether this computer is a recorder (NVR) of the product's maker, and names it.
    /// </summary>
    public interface INvrDetectionService
    {
        bool IsNvr { get; }

        bool IsTelvonexNvr { get; }

        string Name { get; }

        string Model { get; }

        string Serial { get; }
    }
}
