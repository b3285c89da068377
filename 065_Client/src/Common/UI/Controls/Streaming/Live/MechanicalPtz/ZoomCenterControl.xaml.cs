using System.Windows;
using System.Windows.Controls;

namespace Client.Common.UI.Controls.Streaming.Live.MechanicalPtz
{
    public partial class ZoomCenterControl : UserControl
    {
        /// <summary>
        /// Registered without metadata, so both angles default to 0, and a change invalidates no
        /// layout or rendering by itself. Anything drawing them must bind to these properties.
        /// </summary>
        public static readonly DependencyProperty OuterCircleAngleProperty =
            DependencyProperty.Register(nameof(OuterCircleAngle), typeof(int), typeof(ZoomCenterControl));

        public static readonly DependencyProperty InnerCircleAngleProperty =
            DependencyProperty.Register(nameof(InnerCircleAngle), typeof(int), typeof(ZoomCenterControl));

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ZoomCenterControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the angle of the outer circle perimeter segment.
        /// </summary>
        public int OuterCircleAngle {
            get => (int)GetValue(OuterCircleAngleProperty);
            set => SetValue(OuterCircleAngleProperty, value);
        }

        /// <summary>
        /// Gets or sets the angle of the inner circle perimeter segment.
        /// </summary>
        public int InnerCircleAngle {
            get => (int)GetValue(InnerCircleAngleProperty);
            set => SetValue(InnerCircleAngleProperty, value);
        }
    }
}
