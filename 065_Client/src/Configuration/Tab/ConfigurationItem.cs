/*
 * Lookless WPF control for one entry on the configuration tab. Its static constructor points the
 * default style key at its own type, so its look comes from a theme style keyed by
 * ConfigurationItem. Title, ProductionStatus and IconTemplate are dependency properties that such
 * a template can bind to.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WindowsClientApi.Common;

namespace Client.Configuration.Tab
{
    internal class ConfigurationItem : Control
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(nameof(Title), typeof(String), typeof(ConfigurationItem));

        public static readonly DependencyProperty ProductionStatusProperty = DependencyProperty.Register(nameof(ProductionStatus), typeof(ProductionStatus), typeof(ConfigurationItem));

        /// <summary>
        /// Typed as string, so the value is a key or name and not a DataTemplate object.
        /// </summary>
        public static readonly DependencyProperty IconTemplateProperty = DependencyProperty.Register(nameof(IconTemplate), typeof(string), typeof(ConfigurationItem));

        static ConfigurationItem()
        {
            // Without this override, the control would keep Control's default style key and would
            // not pick up a template keyed by its own type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ConfigurationItem), new FrameworkPropertyMetadata(typeof(ConfigurationItem)));
        }

        public string Title
        {
            get { return (String)this.GetValue(TitleProperty); }
            set { this.SetValue(TitleProperty, value); }
        }

        public ProductionStatus ProductionStatus
        {
            get { return (ProductionStatus)this.GetValue(ProductionStatusProperty); }
            set { this.SetValue(ProductionStatusProperty, value); }
        }

        public string IconTemplate
        {
            get { return (string)this.GetValue(IconTemplateProperty); }
            set { this.SetValue(IconTemplateProperty, value); }
        }
    }
}
