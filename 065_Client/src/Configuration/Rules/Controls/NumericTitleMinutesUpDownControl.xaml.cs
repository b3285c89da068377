/*
 * A Grid whose XAML displays a titled minutes up-down. It exposes four dependency properties so
 * that the markup, subclasses and bindings can set them. Subclasses fill in the three strings in
 * their own constructors, which run after this constructor has called InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Rules.Controls
{
    /// <summary>
    ///     Interaction logic for NumericTitleMinutesUpDownControl.xaml
    /// </summary>
    public partial class NumericTitleMinutesUpDownControl : Grid
    {
        /// <summary>
        /// Registered without metadata, so the three string properties default to null and redraw
        /// nothing by themselves when they change.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string),
            typeof(NumericTitleMinutesUpDownControl));

        public static readonly DependencyProperty TelemetryNameProperty =
            DependencyProperty.Register("TelemetryName", typeof(string), typeof(NumericTitleMinutesUpDownControl));

        public static readonly DependencyProperty UpDownTooltipProperty =
            DependencyProperty.Register("UpDownTooltip", typeof(string), typeof(NumericTitleMinutesUpDownControl));

        /// <summary>
        /// Stored as double, unlike the int used by the seconds variant. The wrapper casts GetValue
        /// to double, so any value set here must be a double; it defaults to 0.0.
        /// </summary>
        public static readonly DependencyProperty TimeValueProperty =
            DependencyProperty.Register("TimeValue", typeof(double), typeof(NumericTitleMinutesUpDownControl));

        public NumericTitleMinutesUpDownControl()
        {
            InitializeComponent();
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string TelemetryName
        {
            get { return (string)GetValue(TelemetryNameProperty); }
            set { SetValue(TelemetryNameProperty, value); }
        }

        public string UpDownTooltip
        {
            get { return (string)GetValue(UpDownTooltipProperty); }
            set { SetValue(UpDownTooltipProperty, value); }
        }

        /// <summary>
        /// Bindings and styles set the dependency property directly and skip this wrapper, so logic
        /// placed in the setter would not run for them.
        /// </summary>
        public double TimeValue
        {
            get { return (double)GetValue(TimeValueProperty); }
            set { SetValue(TimeValueProperty, value); }
        }
    }
}
