/*
 * Defines a WPF control with a string Title and a Uri Icon. Both are dependency properties, so
 * they can be bound and styled. Its look comes from a default style keyed by the control's own
 * type.
 */
namespace Client.Configuration.Workspace.Private
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;

    internal class ConfigurationItem : Control
    {
        public static readonly DependencyProperty TitleProperty;

        public static readonly DependencyProperty IconProperty;

        /// <summary>
        /// Registers both properties before any instance exists. It also points the default style
        /// key at this type, so WPF looks up a theme style for ConfigurationItem instead of using
        /// Control's.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "This is how custom controls are defined in WPF.")]
        static ConfigurationItem()
        {
            TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(ConfigurationItem));
            IconProperty = DependencyProperty.Register("Icon", typeof(Uri), typeof(ConfigurationItem));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(ConfigurationItem), new FrameworkPropertyMetadata(typeof(ConfigurationItem)));
        }

        /// <summary>
        /// These CLR wrappers only forward to GetValue and SetValue. Bindings and styles set the
        /// value through the dependency property directly and bypass these accessors, so logic
        /// added here would not run for them.
        /// </summary>
        public string Title
        {
            get
            {
                return (string)GetValue(TitleProperty);
            }

            set
            {
                SetValue(TitleProperty, value);
            }
        }

        public Uri Icon
        {
            get
            {
                return (Uri)GetValue(IconProperty);
            }

            set
            {
                SetValue(IconProperty, value);
            }
        }
    }
}
