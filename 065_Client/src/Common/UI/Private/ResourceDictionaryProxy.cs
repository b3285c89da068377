using System;
using System.Windows;
using Telvonex.Core.DependencyInjection;

namespace Client.Common.UI.Private
{
    [SingleInstance]
    internal class ResourceDictionaryProxy : IResourceDictionaryProxy
    {
        private readonly ResourceDictionary resourceDictionary = new ResourceDictionary();

        public void SetApplicationResourceSourceAndAddResourceDictionary(Uri source)
        {
            // Setting the source replaces the merged dictionaries, so the own dictionary is added again.
            var applicationResources = System.Windows.Application.Current.Resources;
            applicationResources.Source = source;
            applicationResources.MergedDictionaries.Add(resourceDictionary);
        }

        public void AddOrReplace(object key, Func<object> createResource)
        {
            resourceDictionary[key] = createResource();
        }

        public void Remove(object key)
        {
            resourceDictionary.Remove(key);
        }

        public void Clear()
        {
            resourceDictionary.Clear();
        }
    }
}
