namespace Client.Configuration.Cameras.MotionDetection.Vmd1.Private
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;

    public partial class MotionDetectionActivityGraph
    {
        /// <summary>
        /// Samples must be set in the constructor because UserControl_Loaded and AddSample use it
        /// without a null check.
        /// </summary>
        public static readonly DependencyProperty SamplesProperty = DependencyProperty.Register(
            "Samples", typeof(ObservableCollection<MotionDetectionSample>), typeof(MotionDetectionActivityGraph));

        public static readonly DependencyProperty ThresholdProperty = DependencyProperty.Register(
            "Threshold", typeof(int), typeof(MotionDetectionActivityGraph));

        public MotionDetectionActivityGraph()
        {
            this.InitializeComponent();
            this.Samples = new ObservableCollection<MotionDetectionSample>();
        }

        public ObservableCollection<MotionDetectionSample> Samples
        {
            get
            {
                return (ObservableCollection<MotionDetectionSample>)this.GetValue(SamplesProperty);
            }
            private set
            {
                this.SetValue(SamplesProperty, value);
            }
        }

        public int Threshold
        {
            get
            {
                return (int)this.GetValue(ThresholdProperty);
            }
            set
            {
                this.SetValue(ThresholdProperty, value);
            }
        }

        /// <summary>
        /// Keeps the number of samples fixed so the graph scrolls: the oldest is dropped as each
        /// new one is added. Until the list fills the width again it only grows.
        /// </summary>
        public void AddSample(int value)
        {
            if (this.Samples.Count > 0 && this.Samples.Count >= this.ActualWidth)
            {
                this.Samples.RemoveAt(0);
            }
            this.Samples.Add(new MotionDetectionSample(value));

        }

        /// <summary>
        /// Clearing the samples means the graph builds up again one sample at a time from
        /// AddSample, since Loaded does not run again.
        /// </summary>
        public void SetConnectionLost()
        {
            this.Samples.Clear();
            this.TextBlockConnectionStatus.Visibility = Visibility.Visible;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // create a line of "empty samples" where each sample is at least 1 pixel wide.
            for (var i = 0; i < this.ActualWidth; i++)
            {
                this.Samples.Add(new MotionDetectionSample(0));
            }
        }
    }
}
