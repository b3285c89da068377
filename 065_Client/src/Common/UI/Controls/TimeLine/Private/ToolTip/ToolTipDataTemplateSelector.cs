/*
 * Picks the tooltip template for a tooltip item. Event models get EventToolTipView, and timeline
 * icons name their own view type. The template is built at run time by parsing a small XAML
 * snippet, and built templates are cached by the item's runtime type, so each type is parsed once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Client.Common.UI.Controls.TimeLine.Private.ToolTip
{
    internal class ToolTipDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        ///     Template format
        /// </summary>
        private const string XamlTemplate = "<DataTemplate DataType=\"{{x:Type vm:{0}}}\"><v:{1} /></DataTemplate>";

        /// <summary>
        ///     Cache of templates on viewmodels
        /// </summary>
        private readonly Dictionary<Type, DataTemplate> templatesCache = new Dictionary<Type, DataTemplate>();

        /// <summary>
        ///     Select between different kinds of viewmodels
        /// </summary>
        /// <param name="item">tooltip item viewmodel</param>
        /// <param name="container">tootltip item container</param>
        /// <returns>The data templates to render the viewmodel as UI control</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
            {
                return base.SelectTemplate(null, container);
            }

            var type = item.GetType();

            // The cache key is the item's type, not the view type, so later icons of a type reuse
            // the template made for the first icon of that type.
            if (templatesCache.TryGetValue(type, out var template))
            {
                return template;
            }

            Type viewType = null;
            switch (item)
            {
                case EventModel _:
                    viewType = typeof(EventToolTipView);
                    break;
                case TimelineIcon icon:
                    viewType = icon.ToolTipViewType;
                    break;
            }

            // Items of any other kind fall back to the base selector and are not cached.
            if (viewType == null)
            {
                return base.SelectTemplate(item, container);
            }

            template = CreateDataTemplate(type, viewType);
            if (template != null)
            {
                templatesCache.Add(type, template);
            }

            return template;
        }

        /// <summary>
        ///     Creates a datatemplate with a new xamlreader parser
        /// </summary>
        /// <param name="viewModelType">viewmodel type</param>
        /// <param name="viewType">view type</param>
        /// <returns>The viewmodel converted to WPF UI element</returns>
        private static DataTemplate CreateDataTemplate(Type viewModelType, Type viewType)
        {
            // Doubled braces in the format string become single braces. For an EventModel item,
            // this yields a DataTemplate whose DataType is {x:Type vm:EventModel} and whose
            // content is a v:EventToolTipView element. Only short type names are written, so the
            // prefixes must resolve them.
            var template = string.Format(CultureInfo.InvariantCulture, XamlTemplate, viewModelType.Name, viewType.Name);

            var parserContext = new ParserContext();
            parserContext.XamlTypeMapper = new XamlTypeMapper(new string[0]);
            // The vm and v prefixes are mapped to each type's namespace and assembly, so the
            // parser can find the types without an xmlns declaration in the snippet.
            parserContext.XamlTypeMapper.AddMappingProcessingInstruction("vm", viewModelType.Namespace, viewModelType.Assembly.FullName);
            parserContext.XamlTypeMapper.AddMappingProcessingInstruction("v", viewType.Namespace, viewType.Assembly.FullName);
            parserContext.XmlnsDictionary.Add(string.Empty, "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
            parserContext.XmlnsDictionary.Add("x", "http://schemas.microsoft.com/winfx/2006/xaml");
            parserContext.XmlnsDictionary.Add("vm", "vm");
            parserContext.XmlnsDictionary.Add("v", "v");
            return (DataTemplate) XamlReader.Parse(template, parserContext);
        }
    }
}
