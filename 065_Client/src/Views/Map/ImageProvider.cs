/*
 * Resolves a map view frame to a local image path through the injected image cache, and turns the
 * cache's NoMapImageException into a logged warning and a null result.
 */
using System.Threading.Tasks;
using Telvonex.Core.Logging;

namespace Client.Views.Map
{
    class ImageProvider : IImageProvider
    {
        private readonly IViewMapImageCache viewMapImageCache;

        public ImageProvider(IViewMapImageCache viewMapImageCache)
        {
            this.viewMapImageCache = viewMapImageCache;
        }

        public async Task<string?> GetMapAsync(Data.MapViewFrame map)
        {
            try
            {
                // Only NoMapImageException is caught here; other exceptions reach the caller.
                return await this.viewMapImageCache.CachedImagePathAsync(map);
            }
            catch (NoMapImageException e)
            {
                Log.Warn("Could not load map image.", e);
                return null;
            }
        }
    }
}
