/*
 * Describes one on/off image setting as a capability, adding two strings for the true and false
 * states to the base IsSupported and IsReadOnly flags.
 */
using System.Windows;

namespace Client.Configuration.Cameras.ImageConfiguration.Data
{
    public class BoolCapabilityDO : ImageCapabilityDO
    {
        /// <summary>
        /// Registered without metadata, so TrueValue and FalseValue both default to null until set.
        /// </summary>
        public static readonly DependencyProperty TrueValueProperty =
            DependencyProperty.Register("TrueValue", typeof(string), typeof(BoolCapabilityDO));

        public static readonly DependencyProperty FalseValueProperty =
            DependencyProperty.Register("FalseValue", typeof(string), typeof(BoolCapabilityDO));

        public string TrueValue
        {
            get { return (string)GetValue(TrueValueProperty); }
            set { SetValue(TrueValueProperty, value); }
        }

        public string FalseValue
        {
            get { return (string)GetValue(FalseValueProperty); }
            set { SetValue(FalseValueProperty, value); }
        }
    }
}
