/*
 * WPF custom control for one entry in the configuration navigation, exposing a title, a beta flag
 * and an icon template name as dependency properties that a template can bind to. The static
 * constructor sets its default style key to this type, so the control takes its look from the
 * theme style keyed by ConfigurationItem.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Workspace
{
    internal class ConfigurationItem : Control
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof (ConfigurationItem));
        /// <summary>
        /// This property is registered without metadata, so IsBeta defaults to false.
        /// </summary>
        public static readonly DependencyProperty IsBetaProperty = DependencyProperty.Register("IsBeta", typeof(Boolean), typeof(ConfigurationItem));
        /// <summary>
        /// It is typed as string, so it carries a name or key rather than a template object.
        /// </summary>
        public static readonly DependencyProperty IconTemplateProperty = DependencyProperty.Register("IconTemplate", typeof(string), typeof(ConfigurationItem));

        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "This is how custom controls are defined in WPF.")]
        static ConfigurationItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ConfigurationItem), new FrameworkPropertyMetadata(typeof(ConfigurationItem)));
        }

        public string IconTemplate
        {
            get => (string)GetValue(IconTemplateProperty);
            set => SetValue(IconTemplateProperty, value);
        }

        public string Title
        {
            get => (string) GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public bool IsBeta
        {
            get => (bool) GetValue(IsBetaProperty);
            set => SetValue(IsBetaProperty, value);
        }
    }
}
