/*
 * Describes a free-text setting by its maximum length, which defaults to 0.
 */
using System.Windows;

namespace Client.Configuration.Cameras.ImageConfiguration.Data
{
    public class StringCapabilityDO : ImageCapabilityDO
    {
        public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.Register("MaxLength", typeof(int), typeof(StringCapabilityDO));

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }
    }
}
