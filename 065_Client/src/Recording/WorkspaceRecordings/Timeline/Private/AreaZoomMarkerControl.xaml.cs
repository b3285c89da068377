/*
 * Marker control that shows a time text with either an upper or a lower marker glyph. Which glyph
 * shows depends on the MarkerPosition value, read once when the control loads.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Recording.WorkspaceRecordings.Timeline.Private
{
    public partial class AreaZoomMarkerControl : UserControl
    {
        /// <summary>
        /// Registered under the name "MarkerPosition", which bindings and styles must use; the
        /// DateTimeMarkerPosition property below only wraps it for code.
        /// </summary>
        internal static readonly DependencyProperty MarkerPositionProperty = DependencyProperty.Register(
            "MarkerPosition", typeof(MarkerPosition), typeof(AreaZoomMarkerControl));

        internal static readonly DependencyProperty DateTimeTextProperty = DependencyProperty.Register(
            "DateTimeText", typeof(string), typeof(AreaZoomMarkerControl));

        public AreaZoomMarkerControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Dependency property for the direction of the marker.
        /// </summary>
        internal MarkerPosition DateTimeMarkerPosition
        {
            get
            {
                return (MarkerPosition)GetValue(MarkerPositionProperty);
            }

            set
            {
                SetValue(MarkerPositionProperty, value);
            }
        }

        /// <summary>
        /// Dependency property for the time text in the marker. 
        /// </summary>
        internal string DateTimeText
        {
            get
            {
                return (string)GetValue(DateTimeTextProperty);
            }

            set
            {
                SetValue(DateTimeTextProperty, value);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Left shows only the upper marker and Right only the lower one. No change callback is
            // registered, so the position must be set before Loaded for it to take effect, and any
            // other value leaves both visibilities as declared in XAML.
            if (DateTimeMarkerPosition == MarkerPosition.Left)
            {
                LowerMarker.Visibility = Visibility.Collapsed;
                UpperMarker.Visibility = Visibility.Visible;
            }
            else if (DateTimeMarkerPosition == MarkerPosition.Right)
            {
                LowerMarker.Visibility = Visibility.Visible;
                UpperMarker.Visibility = Visibility.Collapsed;
            }
        }
    }
}
