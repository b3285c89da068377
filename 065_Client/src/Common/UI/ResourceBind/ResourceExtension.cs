using System;
using System.Windows.Markup;
using Client.Properties;

namespace Client.Common.UI.ResourceBind
{
    /// <summary>
    /// Markup extension {rb:Resource 'Key'} (or Text='Key'): the localized string of the key in the client's
    /// resources, or the key itself when the resources hold no such string.
    /// </summary>
    [MarkupExtensionReturnType(typeof(string))]
    public class ResourceExtension : MarkupExtension
    {
        public ResourceExtension()
        {
        }

        public ResourceExtension(string text)
        {
            Text = text;
        }

        /// <summary>The resource key.</summary>
        [ConstructorArgument("text")]
        public string Text { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Resources.ResourceManager.GetString(Text, Resources.Culture) ?? Text;
        }
    }
}
