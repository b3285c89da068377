using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Cameras.MotionDetection.Vmd1.Private
{
    /// <summary>
    /// UserControl for showing a motion detection window.
    /// </summary>
    public partial class MotionDetectionWindow : UserControl
    {
        /// <summary>
        /// DependencyProperty used for binding.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(MotionDetectionWindow));

        /// <summary>
        /// Creates an instance of the UserControl.
        /// </summary>
        public MotionDetectionWindow()
        {
            // The border's selected colour comes from a XAML trigger on IsSelected: yellow when
            // true, white otherwise.
            this.InitializeComponent();
        }

        #region public properties

        /// <summary>
        /// Gets or sets a value indicating whether this window is selected.
        /// </summary>
        public bool IsSelected
        {
            get { return (bool)this.GetValue(IsSelectedProperty); }
            set { this.SetValue(IsSelectedProperty, value); }
        }

        #endregion public properties
        #region private methods
        /// <summary>
        /// Event handler for when size is changed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Information about the event.</param>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the frame at least 8 by 8 so a tiny window still shows a border. An unset
            // Width is NaN, which Math.Max passes through, so the frame then sizes itself.
            BorderFrame.Width = Math.Max(this.Width, 8);
            BorderFrame.Height = Math.Max(this.Height, 8);
        }

        #endregion private methods
    }
}
