/*
 * Dims key-frame paths that do not span the current timeline position. Whenever the bound
 * TimeLinePosition changes, each path in the bound KeyFramePaths collection is set to full opacity
 * if the position lies between its first and second key frames and to half opacity otherwise.
 */
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Recordings.VideoRedaction.Private.Data;
using System;
using System.Windows;

namespace Client.Recordings.VideoRedaction.Private.Overlay.Behaviors
{
    class KeyFramePathBehavior : BehaviorBase<FrameworkElement>
    {
        public IConcurrentObservableCollection<KeyFramePath> KeyFramePaths
        {
            get => (IConcurrentObservableCollection<KeyFramePath>)GetValue(KeyFramePathsProperty);
            set => SetValue(KeyFramePathsProperty, value);
        }

        /// <summary>
        /// Registered without a change callback, so binding a new collection does not restyle the
        /// paths until the timeline position changes.
        /// </summary>
        private static readonly DependencyProperty KeyFramePathsProperty =
            DependencyProperty.Register("KeyFramePaths", typeof(IConcurrentObservableCollection<KeyFramePath>), typeof(KeyFramePathBehavior));

        public DateTime TimeLinePosition
        {
            get => (DateTime)GetValue(TimeLinePositionProperty);
            set => SetValue(TimeLinePositionProperty, value);
        }

        private static readonly DependencyProperty TimeLinePositionProperty =
            DependencyProperty.Register("TimeLinePosition", typeof(DateTime), typeof(KeyFramePathBehavior), new PropertyMetadata(OnTimeLinePositionChanged));

        /// <summary>
        /// Returns without changing anything when no collection is bound.
        /// </summary>
        public void UpdateKeyFrames()
        {
            if (KeyFramePaths == null)
            {
                return;
            }

            foreach (var keyFramePath in KeyFramePaths)
            {
                // Both ends are inclusive: a position exactly at either key frame counts as inside
                // the path.
                if (keyFramePath.FirstKeyFrame.Position <= TimeLinePosition &&
                    keyFramePath.SecondKeyFrame.Position >= TimeLinePosition)
                {
                    keyFramePath.Opacity = 1;
                }
                else
                {
                    keyFramePath.Opacity = 0.5;
                }
            }

        }

        private static void OnTimeLinePositionChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var keyFramePathBehavior = (KeyFramePathBehavior)d;

            keyFramePathBehavior.UpdateKeyFrames();
        }
    }
}
