/*
 * Minimal status contract that exposes only a read-only description string.
 */
namespace Client.Configuration.Discovery
{
    public interface IStatusViewModel
    {
        string Description { get; }
    }
}
