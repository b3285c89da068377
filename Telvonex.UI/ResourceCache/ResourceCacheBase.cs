using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Telvonex.UI.ResourceCache
{
    /// <summary>
    /// Images named by the <see cref="ResourceAttribute"/> of the cache's properties, each loaded once (frozen, so any
    /// thread can use it).
    /// </summary>
    public abstract class ResourceCacheBase
    {
        private readonly ConcurrentDictionary<string, ImageSource> images = new ConcurrentDictionary<string, ImageSource>();

        /// <summary>
        /// The image of the calling property; null when the property has no resource attribute.
        /// </summary>
        public ImageSource GetResourceImage([CallerMemberName] string propertyName = null)
        {
            return images.GetOrAdd(propertyName, Load);
        }

        private ImageSource Load(string propertyName)
        {
            var property = GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
            var attribute = property?.GetCustomAttribute<ResourceAttribute>();
            if (attribute == null)
            {
                return null;
            }

            var image = new BitmapImage();
            image.BeginInit();
            image.UriSource = new Uri(attribute.Uri, UriKind.RelativeOrAbsolute);
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.EndInit();
            image.Freeze();
            return image;
        }
    }
}
