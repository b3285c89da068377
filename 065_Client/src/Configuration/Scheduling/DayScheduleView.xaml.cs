/*
 * User control that exposes a day label (DayName) and the width of the label column (DayNameWidth)
 * as dependency properties, so XAML can bind or set both.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Scheduling
{
    /// <summary>
    /// Interaction logic for DayScheduleView.xaml
    /// </summary>
    public partial class DayScheduleView : UserControl
    {
        /// <summary>
        /// No default metadata is given, so DayName is null until it is set or bound.
        /// </summary>
        private static readonly DependencyProperty DayNameProperty = DependencyProperty.Register(nameof(DayName), typeof(string), typeof(DayScheduleView));
        /// <summary>
        /// The default width of 100.0 matches the one on the timestamp view.
        /// </summary>
        private static readonly DependencyProperty DayNameWidthProperty = DependencyProperty.Register(nameof(DayNameWidth), typeof(double), typeof(DayScheduleView), new PropertyMetadata(100.0));

        public DayScheduleView()
        {
            InitializeComponent();
        }

        public string DayName
        {
            get { return (string)this.GetValue(DayNameProperty); }
            set { this.SetValue(DayNameProperty, value); }
        }

        public double DayNameWidth
        {
            get { return (double)this.GetValue(DayNameWidthProperty); }
            set { this.SetValue(DayNameWidthProperty, value); }
        }
    }
}
