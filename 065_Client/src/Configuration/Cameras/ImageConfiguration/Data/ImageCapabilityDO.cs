/*
 * Base for every capability description, holding whether a setting is supported and whether it may
 * only be read. Both flags default to false because no metadata is registered.
 */
using System.Windows;

namespace Client.Configuration.Cameras.ImageConfiguration.Data
{
    public class ImageCapabilityDO : DependencyObject
    {
        public static readonly DependencyProperty IsSupportedProperty =
            DependencyProperty.Register("IsSupported", typeof(bool), typeof(ImageCapabilityDO));

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(ImageCapabilityDO));

        public bool IsSupported
        {
            get { return (bool)GetValue(IsSupportedProperty); }
            set { SetValue(IsSupportedProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }
    }
}
