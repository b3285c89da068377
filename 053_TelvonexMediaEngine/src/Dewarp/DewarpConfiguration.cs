/*
 * Describes whether and how a video is dewarped. A public constructor requests dewarping with an
 * orientation, lens profile and starting view. The shared NoDewarp instance, built by the private
 * constructor, turns it off.
 */
using System.Windows.Media.Media3D;
using Telvonex.Core.Contracts;
using Telvonex.MediaEngine.Dewarp.Data;

namespace Telvonex.MediaEngine.Dewarp
{
    public class DewarpConfiguration
    {
        /// <summary>
        /// The private constructor builds this with IsDewarpRequested false, orientation
        /// NotApplicable and a zero lens profile. Its InitialPtzState stays null.
        /// </summary>
        public static readonly DewarpConfiguration NoDewarp = new DewarpConfiguration();
        private readonly Vector3D lensProfile;

        public DewarpConfiguration(TiltOrientation tiltOrientation, Vector3D lensProfile, bool isSimulatedPauseHandlingRequested, DewarpPtzState initialPtzState = null)
        {
            TiltOrientation = tiltOrientation;
            this.lensProfile = lensProfile;
            IsDewarpRequested = true;
            // If no starting view is given, the default for the orientation is built. Passing
            // NotApplicable without an initialPtzState therefore fails the check in
            // GetDefaultState.
            InitialPtzState = initialPtzState ?? DewarpPtzState.GetDefaultState(TiltOrientation);
            IsSimulatedPauseHandlingRequested = isSimulatedPauseHandlingRequested;
        }

        /// <summary>
        /// Only NoDewarp uses this constructor. InitialPtzState is left null here, so anything
        /// reading it must check IsDewarpRequested first.
        /// </summary>
        DewarpConfiguration()
        {
            lensProfile = new Vector3D();
            TiltOrientation = TiltOrientation.NotApplicable;
            IsDewarpRequested = false;
            IsSimulatedPauseHandlingRequested = false;
        }

        public Vector3D LensProfile => lensProfile;
        public TiltOrientation TiltOrientation { get; }
        public DewarpPtzState InitialPtzState { get; }
        public bool IsDewarpRequested { get; }
        public bool IsSimulatedPauseHandlingRequested { get; }
    }
}
