using System;

using CA.Core.ApplicationSettings;
using CA.Core;

namespace Client.Common.Settings
{
    /// <summary>
    /// Tags a settings class or property with the TelvonexProduct it belongs to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public sealed class SettingsAttribute : Attribute
    {
        public SettingsAttribute(TelvonexProduct product)
        {
            Product = product;
        }

        public TelvonexProduct Product { get; private set; }
    }
}
