/*
 * Carries the camera and time range used to build a SmartSearchResultModel, with value equality
 * over those three fields.
 */
namespace Client.Recordings.SmartSearch
{
    using System;
    using Client.Common.Cameras.Data;

    public struct SmartSearchResultParameters
    {
        public SmartSearchResultParameters(CameraModel camera, DateTime start, DateTime end)
        {
            Camera = camera;
            Start = start;
            End = end;
        }

        public CameraModel Camera { get; }

        public DateTime Start { get; }

        public DateTime End { get; }

        public static bool operator ==(SmartSearchResultParameters left, SmartSearchResultParameters right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(SmartSearchResultParameters left, SmartSearchResultParameters right)
        {
            return !(left == right);
        }

        public bool Equals(SmartSearchResultParameters other)
        {
            // Cameras compare by reference, not by any equality CameraModel may define, so two
            // equal-looking camera objects make the parameters unequal.
            return ReferenceEquals(other.Camera, this.Camera) && other.Start == this.Start && other.End == this.End;
        }

        public override bool Equals(object obj)
        {
            return obj is SmartSearchResultParameters other && this.Equals(other);
        }

        public override int GetHashCode()
        {
            // Combines the three hashes with the multiplier 397. A null camera, as in a default
            // struct, counts as 0, and reference-equal cameras give equal hashes, which keeps this
            // consistent with Equals.
            return ((this.Camera != null ? this.Camera.GetHashCode() : 0) * 397 ^ this.Start.GetHashCode()) * 397 ^ this.End.GetHashCode();
        }
    }
}
