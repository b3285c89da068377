namespace Client.LiveView.Ptz.Private
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Animation;

    /// <summary>
    /// Animates a <see cref="Matrix"/> from one value to another over a duration (the zoom control's pan and zoom moves):
    /// every element is interpolated linearly by the animation's progress.
    /// </summary>
    public class MatrixAnimation : MatrixAnimationBase
    {
        public MatrixAnimation()
        {
        }

        public MatrixAnimation(Matrix from, Matrix to, Duration duration)
        {
            From = from;
            To = to;
            Duration = duration;
        }

        public Matrix From { get; set; }

        public Matrix To { get; set; }

        protected override Freezable CreateInstanceCore() => new MatrixAnimation(From, To, Duration);

        protected override Matrix GetCurrentValueCore(Matrix defaultOriginValue, Matrix defaultDestinationValue, AnimationClock animationClock)
        {
            double progress = animationClock.CurrentProgress ?? 0.0;

            return new Matrix(
                Interpolate(From.M11, To.M11, progress),
                Interpolate(From.M12, To.M12, progress),
                Interpolate(From.M21, To.M21, progress),
                Interpolate(From.M22, To.M22, progress),
                Interpolate(From.OffsetX, To.OffsetX, progress),
                Interpolate(From.OffsetY, To.OffsetY, progress));
        }

        private static double Interpolate(double from, double to, double progress) => from + ((to - from) * progress);
    }
}
