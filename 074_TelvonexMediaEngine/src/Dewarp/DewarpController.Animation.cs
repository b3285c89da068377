namespace Telvonex.MediaEngine.Dewarp
{
    using System;

    internal partial class DewarpController
    {
        /// <summary>
        /// Runs every 16 ms on the animation timer: moves pan, tilt and zoom one step along a
        /// running zoom animation (250 ms end to end) and repaints; the animation is dropped once
        /// it has arrived.
        /// </summary>
        private void OnAnimationTick(object state)
        {
            var forceRepaint = false;

            lock (this.interpolatorLock)
            {
                if (this.panTiltZoomInterpolator != null)
                {
                    var now = DateTime.Now;
                    var distance = (now - this.lastInterpolation).TotalMilliseconds / this.interpolationDuration.TotalMilliseconds;
                    this.lastInterpolation = now;

                    if (this.panTiltZoomInterpolator.TryIncrement(distance))
                    {
                        this.dewarpPtzControl.Pan = this.panTiltZoomInterpolator.CurrentX;
                        this.dewarpPtzControl.Tilt = this.panTiltZoomInterpolator.CurrentY;
                        this.SetZoomInternal(this.panTiltZoomInterpolator.CurrentZ);
                        forceRepaint = true;
                    }
                    else
                    {
                        this.panTiltZoomInterpolator = null;
                    }
                }
            }

            if (forceRepaint)
            {
                this.RepaintVideo();
            }
        }
    }
}
