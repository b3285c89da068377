namespace Telvonex.UI.ResourceCache
{
    /// <summary>
    /// Creates the application's shared resources up front, so the first view showing them
    /// doesn't pay for it.
    /// </summary>
    public interface IResourceCacheBuilder
    {
        void BuildCache();
    }
}
