/*
 * Moves a 2D point in a straight line from its start to a target position, advancing by a fixed
 * fraction of the path on each TryIncrement call until it lands on the target.
 */
using System;

namespace Telvonex.MediaEngine.Dewarp.Private
{
    internal class LinearInterpolator2D
    {
        private readonly double initialX;
        private readonly double targetX;

        private readonly double initialY;
        private readonly double targetY;

        /// <summary>
        /// Fraction of the path covered per step; with 0.25 the target is reached on the fourth
        /// call, and with zero TryIncrement keeps returning true.
        /// </summary>
        private readonly double increment;

        private double currentIncrement;

        private bool interpolationDone;

        public LinearInterpolator2D(double initialX, double targetX, double initialY, double targetY, double increment)
        {
            this.initialX = initialX;
            this.targetX = targetX;

            this.initialY = initialY;
            this.targetY = targetY;

            this.increment = increment;

            this.currentIncrement = 0;

            this.CurrentX = initialX;
            this.CurrentY = initialY;
        }

        public double CurrentX { get; private set; }
        public double CurrentY { get; private set; }

        public bool TryIncrement()
        {
            // After the final step, position stays at the target.
            if (this.interpolationDone)
                return false;

            // Clamping keeps the last step on target: with 0.3 steps the fractions are 0.3, 0.6,
            // 0.9, then 1.0 instead of 1.2.
            this.currentIncrement = Math.Min(1, this.currentIncrement + this.increment);
            if (this.currentIncrement >= 1)
            {
                this.currentIncrement = 1;
                this.interpolationDone = true;
            }

            this.CurrentX = Interpolate(this.initialX, this.targetX, this.currentIncrement);
            this.CurrentY = Interpolate(this.initialY, this.targetY, this.currentIncrement);

            return true;
        }

        private static double Interpolate(double v0, double v1, double t)
        {
            // At t of 1 this form returns v1 exactly.
            return (1 - t) * v0 + t * v1;
        }
    }
}
