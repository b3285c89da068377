/*
 * Builds a Style at XAML load time by merging BasedOn, then MergeStyle, into an empty Style.
 */
using System;
using System.Windows;
using System.Windows.Markup;

namespace Client.Common.UI.Styles
{
    [MarkupExtensionReturnType(typeof(Style))]
    public class MultiStyleExtension : MarkupExtension
    {
        public Style BasedOn { get; set; }

        public Style MergeStyle { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // A fresh Style is built on each ProvideValue call, so every use gets its own
            // instance.
            var retVal = new Style();
            MultiStyleMethods.Merge(retVal, this.BasedOn);
            MultiStyleMethods.Merge(retVal, this.MergeStyle);

            return retVal;
        }
    }
}
