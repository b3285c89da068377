using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel.Design;

namespace Client.Configuration.Cameras.MotionDetection.Vmd1.Private
{
    /// <summary>
    /// Represents a single motion detection sample to be shown in the activity graph.
    /// </summary>
    public class MotionDetectionSample : DependencyObject
    {
        /// <summary>
        /// DependencyProperty to indicate Sample value.
        /// </summary>
        public static readonly DependencyProperty SampleProperty = DependencyProperty.Register("Sample", typeof(int), typeof(MotionDetectionSample));

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="value">The sample value.</param>
        public MotionDetectionSample(int value)
        {
            // Stored through a dependency property so the activity graph can bind to it. It has no
            // registered default other than 0.
            this.Sample = value;
        }

        /// <summary>
        /// Gets or sets the sample value.
        /// </summary>
        public int Sample
        {
            get { return (int)GetValue(SampleProperty); }
            set { SetValue(SampleProperty, value); }
        }
    }
}
