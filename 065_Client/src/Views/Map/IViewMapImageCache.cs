/*
 * Returns a cached image path for a MapViewFrame asynchronously.
 */
using System.Threading.Tasks;

namespace Client.Views.Map
{
    public interface IViewMapImageCache
    {
        Task<string> CachedImagePathAsync(Data.MapViewFrame map);
    }
}
