/*
 * Fills nine time labels across a day, from 0:00 to 24:00 in three-hour steps, using the current
 * culture's short time pattern. It also exposes a DayNameWidth dependency property that defaults
 * to 100. The labels are set once in the constructor, so they do not follow later culture changes.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Scheduling
{
    /// <summary>
    /// Interaction logic for DayScheduleTimestampView.xaml
    /// </summary>
    public partial class DayScheduleTimestampView : UserControl
    {
        /// <summary>
        /// Registered with a default of 100.0, so DayNameWidth reads 100 until a binding or setter
        /// replaces it.
        /// </summary>
        private static readonly DependencyProperty DayNameWidthProperty = DependencyProperty.Register(nameof(DayNameWidth), typeof(double), typeof(DayScheduleTimestampView), new PropertyMetadata(100.0));

        public DayScheduleTimestampView()
        {
            InitializeComponent();

            CultureInfo culture = CultureInfo.CurrentCulture;
            string format = culture.DateTimeFormat.ShortTimePattern;
            // The date part (1 January of year 1) is never shown; only the time-of-day part is
            // formatted.
            this.Zero.Text = new DateTime(1, 1, 1, 0, 0, 0).ToString(format, culture);
            this.Three.Text = new DateTime(1, 1, 1, 3, 0, 0).ToString(format, culture);
            this.Six.Text = new DateTime(1, 1, 1, 6, 0, 0).ToString(format, culture);
            this.Nine.Text = new DateTime(1, 1, 1, 9, 0, 0).ToString(format, culture);
            this.Twelve.Text = new DateTime(1, 1, 1, 12, 0, 0).ToString(format, culture);
            this.Fifteen.Text = new DateTime(1, 1, 1, 15, 0, 0).ToString(format, culture);
            this.Eighteen.Text = new DateTime(1, 1, 1, 18, 0, 0).ToString(format, culture);
            this.TwentyOne.Text = new DateTime(1, 1, 1, 21, 0, 0).ToString(format, culture);
            // DateTime rejects hour 24, so the end-of-day label is built from midnight and reads
            // the same as the Zero label, for example "00:00" or "12:00 AM".
            this.TwentyFour.Text = new DateTime(1, 1, 1, 0, 0, 0).ToString(format, culture);
        }

        public double DayNameWidth
        {
            get { return (double)this.GetValue(DayNameWidthProperty); }
            set { this.SetValue(DayNameWidthProperty, value); }
        }
    }
}
