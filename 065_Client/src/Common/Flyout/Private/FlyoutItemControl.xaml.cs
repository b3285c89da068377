/*
 * Code-behind of a flyout item control whose layout is defined in XAML. It exposes pinned and
 * selected flags and an image as dependency properties. Both flags default to false and bind
 * two-way by default, so a binding that names no mode writes changes made in the control straight
 * back to its source.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Client.Common.Flyout.Private
{
    public partial class FlyoutItemControl
    {
        public static readonly DependencyProperty IsPinnedProperty;
        public static readonly DependencyProperty IconUriProperty;
        public static readonly DependencyProperty IsSelectedProperty;

        static FlyoutItemControl()
        {
            IsPinnedProperty = DependencyProperty.Register(
                nameof(IsPinned),
                typeof(bool),
                typeof(FlyoutItemControl),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

            // Typed as ImageSource, not a URI, and registered without metadata, so it starts as
            // null and binds one-way unless a binding asks otherwise.
            IconUriProperty = DependencyProperty.Register(nameof(IconUri), typeof(ImageSource), typeof(FlyoutItemControl));

            IsSelectedProperty = DependencyProperty.Register(
                nameof(IsSelected),
                typeof(bool),
                typeof(FlyoutItemControl),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
            // Style lookup uses this type as its key, so a style written for FlyoutItemControl
            // applies instead of the base control's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FlyoutItemControl), new FrameworkPropertyMetadata(typeof(FlyoutItemControl)));
        }

        public FlyoutItemControl()
        {
            // Loads the XAML part of the control; it must run before any element named there is
            // used.
            this.InitializeComponent();
        }

        public bool IsPinned
        {
            get => (bool)this.GetValue(IsPinnedProperty);
            set => this.SetValue(IsPinnedProperty, value);
        }

        public ImageSource IconUri
        {
            get => (ImageSource)this.GetValue(IconUriProperty);
            set => this.SetValue(IconUriProperty, value);
        }

        public bool IsSelected
        {
            get => (bool)this.GetValue(IsSelectedProperty);
            set => this.SetValue(IsSelectedProperty, value);
        }
    }
}
