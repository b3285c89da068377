/*
 * Caches image resources by key for the current theme and empties the cache whenever the theme
 * service reports a theme change. On a miss, GetCachedImage takes the lock, searches the
 * application's merged resource dictionaries and stores the result, including null. On a hit, it
 * returns the stored entry. The static GetImage helper instead builds a pack URI under
 * Themes/<current theme>/ and hands it to a resolved image cache service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Telvonex.Core.DependencyInjection;

namespace Client.Themes
{
    /// <inheritdoc />
    [SingleInstance]
    public class ThemeImageCache : IThemeImageCache
    {
        /// <summary>
        /// Also stores null for keys that were not found, so a failed lookup is not repeated until the theme changes.
        /// </summary>
        private readonly Dictionary<string, ImageSource> imageCache;

        /// <summary>
        ///     Creates a new instance of <see cref="ThemeImageCache" />, emptied whenever the theme changes
        /// </summary>
        public ThemeImageCache(Telvonex.Themes.IThemeService themeService)
        {
            imageCache = new Dictionary<string, ImageSource>();
            // The handler takes the same lock as GetCachedImage, so a clear never interleaves with
            // a lookup-and-add.
            themeService.ThemeChanged += (sender, e) =>
            {
                lock (imageCache)
                {
                    imageCache.Clear();
                }
            };
        }

        /// <summary>
        /// The image file of the current theme in this assembly (Themes/&lt;theme&gt;/&lt;file&gt;), through the theme image
        /// cache the markup extensions use.
        /// </summary>
        public static ImageSource GetImage(string imageFileName)
        {
            var themeService = Telvonex.DependencyInjection.ServiceResolver.Resolve<Telvonex.Themes.IThemeService>();
            var cache = Telvonex.DependencyInjection.ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>();
            return cache.GetImage(new System.Uri(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "pack://application:,,,/Client;component/Themes/{0}/{1}", themeService.CurrentTheme, imageFileName)));
        }

        /// <inheritdoc />
        public ImageSource GetCachedImage(string imageKey)
        {
            lock (imageCache)
            {
                if (!imageCache.TryGetValue(imageKey, out var image))
                {
                    image = GetImageSource(imageKey);
                    imageCache.Add(imageKey, image);
                }

                return image;
            }
        }

        private ImageSource GetImageSource(string imageKey)
        {
            // Searches each top-level merged dictionary, then its directly nested merged
            // dictionaries, in order, and returns the first match; entries in
            // Application.Resources itself or nested more deeply are not searched.
            foreach (var mergedDictionary in System.Windows.Application.Current.Resources.MergedDictionaries)
            {
                if (TryGetImageSourceFromResourceDictionary(mergedDictionary, imageKey, out var imageSource))
                {
                    return imageSource;
                }

                // Any stops at the first dictionary that yields a match, and the lambda writes
                // into the captured imageSource, so that value is the one returned.
                if (mergedDictionary.MergedDictionaries.Any(dictionary =>
                        TryGetImageSourceFromResourceDictionary(dictionary, imageKey, out imageSource)))
                {
                    return imageSource;
                }
            }

            return null;
        }

        private bool TryGetImageSourceFromResourceDictionary(ResourceDictionary resourceDictionary, string templateKey,
            out ImageSource imageSource)
        {
            imageSource = null;

            if (!resourceDictionary.Contains(templateKey))
            {
                return false;
            }

            // A key that is present but whose value is not an ImageSource counts as not found, and
            // the search moves on.
            if (resourceDictionary[templateKey] is not ImageSource source)
            {
                return false;
            }

            imageSource = source;
            return true;
        }
    }
}
