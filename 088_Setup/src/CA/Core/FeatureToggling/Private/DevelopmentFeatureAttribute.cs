/*
 * Attaches a description, a default value and a list of product types to a toggle property. The
 * helper reads these through reflection to find each toggle's default and to filter toggles by
 * product.
 */
namespace CA.Core.FeatureToggling.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class DevelopmentFeatureAttribute : Attribute
    {
        /// <summary>
        /// A toggle declared without an explicit default starts as false.
        /// </summary>
        public DevelopmentFeatureAttribute(string description, params TelvonexProductType[] telvonexProductTypes) : this(description, false, telvonexProductTypes)
        {
        }

        public DevelopmentFeatureAttribute(string description, bool defaultValue, params TelvonexProductType[] telvonexProductTypes)
        {
            Description = description;
            // The product types are copied into a list, so the collection exposed below is a
            // separate list from the params array.
            TelvonexProductTypes = telvonexProductTypes.ToList();
            DefaultValue = defaultValue;
        }

        public string Description { get; }

        public IReadOnlyCollection<TelvonexProductType> TelvonexProductTypes { get; }

        public bool DefaultValue { get; }
    }
}
