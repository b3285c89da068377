/*
 * Wraps a camera id string so that equality ignores letter case.
 */
using System;

namespace ExternalApi.AcsApi.VideoSourceHandling.CameraCore.Dtos
{
    public class CameraIdDto
    {
        public CameraIdDto(string id)
        {
            Id = id;
        }

        public string Id { get; }

        public override bool Equals(object obj)
        {
            return Equals(obj as CameraIdDto);
        }

        public override int GetHashCode()
        {
            // Hashing the upper-cased id gives ids that differ only in case, such as "cam1" and
            // "CAM1", the same hash.
            return HashCode.Combine(Id?.ToUpperInvariant());
        }

        protected bool Equals(CameraIdDto other)
        {
            return other != null && string.Equals(Id, other.Id, StringComparison.OrdinalIgnoreCase);
        }
    }
}
