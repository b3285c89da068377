/*
 * Rolling activity graph that keeps about one sample per horizontal pixel of its actual width.
 * When connectivity is lost it clears the samples and shows a status text.
 */
using Client.Configuration.Cameras.MotionDetection.Vmd1.Private;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Cameras.MotionDetection.LegacyVmd.Private
{
	public partial class MotionDetectionActivityGraph : UserControl
	{
		public static readonly DependencyProperty SamplesProperty = DependencyProperty.Register("Samples", typeof(ObservableCollection<MotionDetectionSample>), typeof(MotionDetectionActivityGraph));

		public static readonly DependencyProperty ThresholdProperty = DependencyProperty.Register("Threshold", typeof(int), typeof(MotionDetectionActivityGraph));

		public ObservableCollection<MotionDetectionSample> Samples
		{
			get
			{
				return (ObservableCollection<MotionDetectionSample>)GetValue(SamplesProperty);
			}
			private set
			{
				SetValue(SamplesProperty, value);
			}
		}

		public int Threshold
		{
			get
			{
				return (int)GetValue(ThresholdProperty);
			}
			set
			{
				SetValue(ThresholdProperty, value);
			}
		}

		public MotionDetectionActivityGraph()
		{
			InitializeComponent();
			Samples = new ObservableCollection<MotionDetectionSample>();
		}

		/// <summary>
		/// Drops the oldest sample once the count reaches the pixel width, so the graph scrolls.
		/// The Count&gt;0 check avoids RemoveAt on an empty list when the width is 0.
		/// </summary>
		public void AddSample(int value)
		{
			if (Samples.Count > 0 && Samples.Count >= base.ActualWidth)
			{
				Samples.RemoveAt(0);
			}
			Samples.Add(new MotionDetectionSample(value));
		}

		public void SetConnectionLost()
		{
			Samples.Clear();
			TextBlockConnectionStatus.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// Pre-fills zeros across the loaded width so the graph starts full and scrolls from the
		/// first sample.
		/// </summary>
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			for (int i = 0; i < base.ActualWidth; i++)
			{
				Samples.Add(new MotionDetectionSample(0));
			}
		}
	}
}
