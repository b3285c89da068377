using System;
using System.Collections.Concurrent;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Telvonex.Themes.ThemeImage
{
    public class ThemeImageCache : IThemeImageCache
    {
        private readonly ConcurrentDictionary<Uri, ImageSource> images = new ConcurrentDictionary<Uri, ImageSource>();

        public ThemeImageCache(string name)
        {
            this.Name = name;
        }

        public string Name { get; }

        /// <summary>
        /// Loaded and frozen on first use, so the image can be shared across threads.
        /// </summary>
        public ImageSource GetImage(Uri imageUri)
        {
            return this.images.GetOrAdd(imageUri, uri =>
            {
                var image = new BitmapImage(uri);
                image.Freeze();
                return image;
            });
        }

        public void Clear()
        {
            this.images.Clear();
        }
    }
}
