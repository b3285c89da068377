/*
 * Code-behind for a WPF control that exposes two bindable dependency properties: an enhancement
 * level that defaults to 0.5 and an enabled flag that defaults to false. The CLR properties only
 * wrap GetValue and SetValue, so bindings and styles that set the dependency properties directly
 * skip these wrappers.
 */
#region

using System.Windows;
using System.Windows.Controls;

#endregion

namespace Client.Recording.WorkspaceRecordings.Playback.Private
{
	/// <summary>
	/// Interaction logic for ImageEnhancementControl.xaml
	/// </summary>
	public partial class ImageEnhancementControl
	{
		public static readonly DependencyProperty ImageEnhancementLevelProperty =
			DependencyProperty.Register("ImageEnhancementLevel", typeof(double), typeof(ImageEnhancementControl), new PropertyMetadata(0.5));

		public static readonly DependencyProperty IsImageEnhancementEnabledProperty =
			DependencyProperty.Register("IsImageEnhancementEnabled", typeof(bool), typeof(ImageEnhancementControl));

		public ImageEnhancementControl()
		{
			InitializeComponent();
			// Keeps the tooltip visible while the control is disabled.
			ToolTipService.SetShowOnDisabled(this, true);
		}

		public bool IsImageEnhancementEnabled
		{
			get { return (bool)GetValue(IsImageEnhancementEnabledProperty); }
			set { SetValue(IsImageEnhancementEnabledProperty, value); }
		}

		public double ImageEnhancementLevel
		{
			get { return (double)GetValue(ImageEnhancementLevelProperty); }
			set { SetValue(ImageEnhancementLevelProperty, value); }
		}
	}
}
