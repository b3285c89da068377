/*
 * Loads a server's map image by asking the view map image cache for a local file path and building
 * a BitmapImage from that path. When the cache reports no map image it logs a warning and returns
 * the theme's empty image instead.
 */
namespace Client.LiveView.Views.UI
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Client.LiveView.Views.Data;
    using Client.LiveView.Views.Private.Process;
    using Client.LiveView.Views.Process;
    using Client.Themes;
    using NoMapImageException = Client.Views.Map.NoMapImageException;

    internal class ImageProvider : IImageProvider
    {
        private readonly IViewMapImageCache viewMapImageCache;

        public ImageProvider(IViewMapImageCache viewMapImageCache)
        {
            this.viewMapImageCache = viewMapImageCache;
        }

        public async Task<ImageSource> GetMapAsync(IViewModelBase owner, ServerId serverId, MapImage mapImage)
        {
            try
            {
                var localCachePath = await this.viewMapImageCache.CachedImagePathAsync(owner, serverId, mapImage);
                // The cached path is turned into a Uri so the bitmap is loaded from the local
                // file.
                return new BitmapImage(new Uri(localCachePath));
            }
            catch (NoMapImageException ex)
            {
                Log.Warn("Could not load map image.", ex);
            }

            // Reached only after a NoMapImageException; any other exception passes on to the
            // awaiting caller.
            return ThemeImageConstants.EmptyImage;
        }
    }
}
