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

        /// <summary>The client's cache, where no name is given (the ACS client's window asks for the theme service directly).</summary>
        public ThemeImageCache()
            : this("Client")
        {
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
