/*
 * Moves three values together from start to target: each TryIncrement call advances a progress
 * fraction by a fixed or caller-given step, caps it at 1, runs it through an ease-out curve and
 * recomputes the current values from that eased fraction.
 */
namespace Telvonex.MediaEngine.Dewarp.Private
{
    using System;

    internal class LinearInterpolator3D
    {
        private readonly double startX;
        private readonly double targetX;
        private readonly double startY;
        private readonly double targetY;
        private readonly double startZ;
        private readonly double targetZ;
        private readonly double increment;
        /// <summary>
        /// Set once progress reaches 1; every later TryIncrement call changes nothing and returns
        /// false.
        /// </summary>
        private bool interpolationDone;
        private double currentIncrement;

        public LinearInterpolator3D(
            double startX,
            double targetX,
            double startY,
            double targetY,
            double startZ,
            double targetZ,
            double increment)
        {
            this.startX = startX;
            this.targetX = targetX;
            this.startY = startY;
            this.targetY = targetY;
            this.startZ = startZ;
            this.targetZ = targetZ;
            this.increment = increment;

            this.currentIncrement = 0;
            this.CurrentX = startX;
            this.CurrentY = startY;
        }

        public double CurrentX { get; private set; }

        public double CurrentY { get; private set; }

        public double CurrentZ { get; private set; }

        public bool TryIncrement(double? amount = null)
        {
            // Caller can choose to pass in increment to use for this iteration
            if (!amount.HasValue)
            {
                amount = this.increment;
            }

            if (this.interpolationDone)
            {
                return false;
            }

            // Progress is capped at 1. With a step of 0.09, eleven calls give 0.99, and the
            // twelfth reaches 1 and ends the run.
            this.currentIncrement = Math.Min(1, this.currentIncrement + amount.Value);

            if (this.currentIncrement >= 1)
            {
                this.currentIncrement = 1;
                this.interpolationDone = true;
            }

            var t = DeacceleratingLerp(this.currentIncrement);
            this.CurrentX = Interpolate(this.startX, this.targetX, t);
            this.CurrentY = Interpolate(this.startY, this.targetY, t);
            this.CurrentZ = Interpolate(this.startZ, this.targetZ, t);

            return true;
        }

        private static double DeacceleratingLerp(double t)
        {
            // Returns 2t - t², which is 0 at t=0 and 1 at t=1 and rises fastest at the start:
            // t=0.5 gives 0.75, so motion slows near the target.
            return -(t - 2) * t;
        }

        private static double Interpolate(double v0, double v1, double t)
        {
            // At t=0 this yields v0 and at t=1 it yields v1.
            return ((1 - t) * v0) + (t * v1);
        }
    }
}
