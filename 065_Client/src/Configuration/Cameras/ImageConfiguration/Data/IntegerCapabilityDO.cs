/*
 * Describes a numeric image setting with MinValue, MaxValue and MaxLength limits alongside the
 * inherited support and read-only flags.
 */
using System.Windows;

namespace Client.Configuration.Cameras.ImageConfiguration.Data
{
    public class IntegerCapabilityDO : ImageCapabilityDO
    {
        /// <summary>
        /// All three limits are int with no registered default, so each reads 0 until set, giving a
        /// range of 0 to 0 when left unassigned.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(int), typeof(IntegerCapabilityDO));

        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register("MinValue", typeof(int), typeof(IntegerCapabilityDO));

        public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.Register("MaxLength", typeof(int), typeof(IntegerCapabilityDO));

        public int MaxValue
        {
            get { return (int)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public int MinValue
        {
            get { return (int)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }
    }
}
