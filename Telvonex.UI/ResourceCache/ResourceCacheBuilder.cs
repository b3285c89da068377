using System.Collections;
using System.Windows;
using Telvonex.Core.Logging;

namespace Telvonex.UI.ResourceCache
{
    public class ResourceCacheBuilder : IResourceCacheBuilder
    {
        public void BuildCache()
        {
            var resources = Application.Current?.Resources;

            if (resources == null)
            {
                return;
            }

            Log.Debug("Built resource cache with {0} resources", Touch(resources));
        }

        /// <summary>
        /// Reading a resource by key creates it; merged dictionaries are walked too.
        /// </summary>
        private static int Touch(ResourceDictionary dictionary)
        {
            var count = 0;

            foreach (var key in new ArrayList(dictionary.Keys))
            {
                _ = dictionary[key];
                count++;
            }

            foreach (var merged in dictionary.MergedDictionaries)
            {
                count += Touch(merged);
            }

            return count;
        }
    }
}
