using Telvonex.UI.Mvvm;
using System.Windows;

namespace Client.Recordings.VideoRedaction.Private.Data
{
    /// <summary>
    /// Pairs two key frames for display; opacity starts at 0.5.
    /// </summary>
    public class KeyFramePath : Notifier
    {
        /// <summary>
        /// Gets or sets the first of this <see cref="KeyFramePath" />
        /// </summary>
        public KeyFrame FirstKeyFrame
        {
            get => Get<KeyFrame>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the second of this <see cref="KeyFramePath" />
        /// </summary>
        public KeyFrame SecondKeyFrame
        {
            get => Get<KeyFrame>();
            set => Set(value);
        }

        /// <summary>
        /// Gets the bounding box position. Value in percent from if 0 - 1 representing the upper left corner
        /// of the selected persons bounding box <see cref="FirstKeyFrame" /> or <see cref="SecondKeyFrame"/> position (whatever comes first)
        /// </summary>
        public Point BoundingBoxPosition { get; } = new Point(0, 0);

        /// <summary>
        /// Gets or sets the opacity of this <see cref="KeyFramePath" />
        /// </summary>
        public double Opacity
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// Get a new instance of <see cref="KeyFramePath" />
        /// </summary>
        /// <param name="firstKeyFrame"></param>
        /// <param name="secondKeyFrame"></param>
        public KeyFramePath(KeyFrame firstKeyFrame, KeyFrame secondKeyFrame)
        {
            FirstKeyFrame = firstKeyFrame;
            SecondKeyFrame = secondKeyFrame;
            Opacity = 0.5;
        }
    }
}
