using System;

namespace Client.Common.UI
{
    /// <summary>
    /// The client's own resources (such as component icons), kept in one dictionary merged into the
    /// application resources, so they stay when a theme replaces the application's resource source.
    /// </summary>
    public interface IResourceDictionaryProxy
    {
        void SetApplicationResourceSourceAndAddResourceDictionary(Uri source);

        void AddOrReplace(object key, Func<object> createResource);

        void Remove(object key);

        void Clear();
    }
}
