/*
 * Draws one pulse as a 14-unit square rotated 45 degrees about its centre, a diamond, that slides
 * across a canvas and removes itself when its animation completes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers
{
    public class PulseShape : Shape
    {
        private const double MaxAnimationDistance = 2000;

        private readonly Canvas parentCanvas;

        public PulseShape(Canvas parentCanvas)
        {
            this.parentCanvas = parentCanvas;
            Stroke = Brushes.Gray;
            Fill = Brushes.White;
        }

        protected override Geometry DefiningGeometry =>
            new RectangleGeometry(new Rect(-7, -7, 14, 14), 0, 0, new RotateTransform(45));

        /// <summary>
        /// Call once per instance, since it adds the shape to the canvas. Canvas.Right runs from 0
        /// to 2000 over 40 seconds, 50 units per second, moving the shape leftward from the right
        /// edge.
        /// </summary>
        public void StartPulseAnimation()
        {
            parentCanvas.Children.Add(this);
            Canvas.SetRight(this, 0);
            var duration = TimeSpan.FromMilliseconds(40000);
            var aniX = new DoubleAnimation(MaxAnimationDistance, duration);
            aniX.Completed += DoubleAnimationCompleted;
            BeginAnimation(Canvas.RightProperty, aniX);
        }

        /// <summary>
        /// Clearing the animation returns Canvas.Right to its base value of 0.
        /// </summary>
        public void StopPulseAnimation()
        {
            BeginAnimation(Canvas.RightProperty, null);
        }

        private void DoubleAnimationCompleted(object sender, EventArgs e)
        {
            parentCanvas.Children.Remove(this);
        }
    }
}
