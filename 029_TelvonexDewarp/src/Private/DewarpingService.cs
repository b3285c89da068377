/*
 * Wraps a native IDewarpingTransform, supplied through Initialize, behind IDewarpingService,
 * converting units and orientation codes on the way. Until Initialize has run, the read-only
 * properties report 0, the IsDewarpEnabled and OutputFrameRate setters do nothing, and each Set
 * method throws InvalidOperationException. The field of view is exposed and accepted in radians,
 * but the transform stores it in degrees; pan and tilt pass through unchanged.
 */
namespace Telvonex.Dewarp.Private
{
    using System;
    using System.ComponentModel;
    using System.Runtime.ExceptionServices;
    using System.Windows.Media.Media3D;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;

    using ValleRa;

    /// <summary>
    /// The dewarping service
    /// </summary>
    internal class DewarpingService : IDewarpingService
    {
        #region Fields

        /// <summary>
        /// Orientation codes the transform expects; they differ from the TiltOrientation values
        /// (Ceiling is 1 there and 2 here), so the enum cannot be cast directly.
        /// </summary>
        private const int NativeWallOrientation = 1;
        private const int NativeCeilingOrientation = 2;
        private const int NativeDeskOrientation = 3;

        /// <summary>
        /// Null until Initialize runs; IsInitialized tests whether it has been set.
        /// </summary>
        private IDewarpingTransform dewarpingTransform;

        #endregion

        #region Properties

        public double Pan
        {
            get { return this.IsInitialized ? this.dewarpingTransform.Pan : 0; }
        }

        public double Tilt
        {
            get { return this.IsInitialized ? this.dewarpingTransform.Tilt : 0; }
        }

        public double FieldOfView
        {
            // The transform holds degrees; for example, 90 is reported as about 1.5708 radians.
            get { return this.IsInitialized ? DegToRad(this.dewarpingTransform.FieldOfView) : 0; }
        }

        public bool IsInitialized
        {
            get { return this.dewarpingTransform != null; }
        }

        public bool IsDewarpEnabled
        {
            get { return this.IsInitialized && !this.dewarpingTransform.Bypass; }
            set
            {
                if (!this.IsInitialized)
                {
                    return;
                }

                // Bypass is the inverse of the enabled flag, so disabling dewarp puts the
                // transform into bypass.
                this.dewarpingTransform.Bypass = !value;
                Log.Info("IsDewarpEnabled set to {0}", value);
            }
        }

        public double OutputFrameRate
        {
            get
            {
                return this.IsInitialized
                           ? this.dewarpingTransform.OutputFrameRate
                           : 0;
            }

            set
            {
                if (!this.IsInitialized)
                {
                    return;
                }

                this.dewarpingTransform.OutputFrameRate = value;
                Log.Debug("Output frame rate set to {0}", value);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// May be called again to swap in another transform, after which the previous one is no
        /// longer referenced here.
        /// </summary>
        public void Initialize(IDewarpingTransform newDewarpingTransform)
        {
            Parameter.RequiresNotNull(newDewarpingTransform);
            this.dewarpingTransform = newDewarpingTransform;
        }

        public void SetPTZPosition(double pan, double tilt, double fieldOfView)
        {
            if (!this.IsInitialized)
            {
                throw new InvalidOperationException("Dewarping service has not been initialized.");
            }

            // Only the field of view is converted from radians to degrees; pan and tilt are
            // forwarded as given, and the last argument is always false here.
            this.dewarpingTransform.SetPTZPosition(pan, tilt, RadToDeg(fieldOfView), false);
            Log.Debug("PTZ position set to {0}, {1} and {2}.", pan, tilt, fieldOfView);
        }

        public void SetLensProfile(Vector3D lensProfile, int nativeImageHeight)
        {
            // Checked before initialization, so a non-positive height is rejected even on an
            // uninitialized service, and the division below never sees zero.
            Parameter.Requires(nativeImageHeight > 0, "The native image height must be greater than 0.");
            if (!this.IsInitialized)
            {
                throw new InvalidOperationException("Dewarping service has not been initialized.");
            }

            // Scales the profile by the native image height, so (300, 0, 600) with height 1200
            // becomes (0.25, 0, 0.5), passed as an array in X, Y, Z order; the log shows the
            // unscaled profile.
            Vector3D lensProfileToSet = lensProfile / nativeImageHeight;
            this.dewarpingTransform.LensProfile = new[] { lensProfileToSet.X, lensProfileToSet.Y, lensProfileToSet.Z };
            Log.Debug("Lens profile set to {0}.", lensProfile);
        }

        public void SetTiltOrientation(TiltOrientation tiltOrientation)
        {
            if (!this.IsInitialized)
            {
                throw new InvalidOperationException("Dewarping service has not been initialized.");
            }

            switch (tiltOrientation)
            {
                case TiltOrientation.Wall:
                    this.dewarpingTransform.TiltOrientation = NativeWallOrientation;
                    break;
                case TiltOrientation.Ceiling:
                    this.dewarpingTransform.TiltOrientation = NativeCeilingOrientation;
                    break;
                case TiltOrientation.Desk:
                    this.dewarpingTransform.TiltOrientation = NativeDeskOrientation;
                    break;
                // Returns early, so the transform keeps its previous orientation and the debug
                // line below is not logged.
                case TiltOrientation.NotApplicable:
                    Log.Warn("This service shouldn't be used if tilt orientation isn't applicable");

                    // This doesnt have to be catastrophic, we can continue with incorrect tilt orientation if it happens.
                    return;
                // Any value outside the four named members is rejected.
                default:
                    throw new InvalidEnumArgumentException(
                        "tiltOrientation", 
                        (int)tiltOrientation, 
                        typeof(TiltOrientation));
            }

            Log.Debug("Tilt orientation set to {0}.", tiltOrientation);
        }

        /// <summary>
        /// This attribute lets the catch below receive an AccessViolationException, which the .NET
        /// Framework otherwise does not deliver to managed catch blocks; the exception is logged as
        /// fatal and rethrown.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public void SetEffectLevel(double level)
        {
            // The range check runs before the initialization check, and both 0 and 1 are accepted.
            Parameter.Requires(
                level >= 0 && level <= 1, 
                "The effect level should be between 0 and 1.");

            if (!this.IsInitialized)
            {
                throw new InvalidOperationException("Dewarping service has not been initialized.");
            }

            try
            {
                this.dewarpingTransform.EffectLevel = level;
                Log.Debug("Effect level set to {0}", level);
            }
            catch (AccessViolationException e)
            {
                Log.Fatal("AccessViolationException caught when setting effect level, {0}", e);
                throw;
            }
        }

        public void ResetZoom()
        {
            // Resetting zoom only puts the transform into bypass, leaves the PTZ position as it
            // is, and does nothing when the service is uninitialized.
            this.IsDewarpEnabled = false;
        }

        #endregion

        #region Other

        private static double DegToRad(double angle)
        {
            return angle * Math.PI / 180.0;
        }

        private static double RadToDeg(double angle)
        {
            // For example, pi/4 becomes 45.
            return angle * 180.0 / Math.PI;
        }

        #endregion
    }
}
