/*
 * Represents one weekday entry of a schedule as a WPF dependency object holding a checked flag,
 * the day and its localized name, so bindings are notified of changes by the dependency property
 * system. Clone creates a new object with the same three values.
 */
using System;
using System.Windows;

namespace Client.Configuration.Cameras.Record.Data
{
    public class WeekdayScheduleDO : System.Windows.DependencyObject, ICloneable
    {
        /// <summary>
        /// No metadata is supplied, so the defaults are false, Sunday (enum value 0) and null.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register(
            "IsChecked", typeof(Boolean), typeof(WeekdayScheduleDO));

        /// <summary>
        /// Registered under the name "DayOfWeek", which matches the CLR property used in bindings,
        /// not the field name.
        /// </summary>
        public static readonly DependencyProperty WeekdayNumberProperty = DependencyProperty.Register(
            "DayOfWeek", typeof(System.DayOfWeek), typeof(WeekdayScheduleDO));

        public static readonly DependencyProperty LocalizedNameProperty = DependencyProperty.Register(
            "LocalizedName", typeof(String), typeof(WeekdayScheduleDO));


        public bool IsChecked
        {
            get { return (Boolean)base.GetValue(IsCheckedProperty); }
            set { base.SetValue(IsCheckedProperty, value); }
        }


        public DayOfWeek DayOfWeek
        {
            get { return (DayOfWeek)base.GetValue(WeekdayNumberProperty); }
            set { base.SetValue(WeekdayNumberProperty, value); }
        }


        public String LocalizedName
        {
            get { return (String)base.GetValue(LocalizedNameProperty); }
            set { base.SetValue(LocalizedNameProperty, value); }
        }

        /// <summary>
        /// Reads the values through GetValue, so it must run on the thread that created this
        /// object.
        /// </summary>
        public object Clone()
        {
            return new WeekdayScheduleDO()
            {
                IsChecked = this.IsChecked,
                DayOfWeek = this.DayOfWeek,
                LocalizedName = this.LocalizedName
            };
        }
    }
}
