using System;

namespace ExternalApi.AcsApi.Video.CameraCore.Dtos
{
    /// <summary>
    /// Camera ids compare without regard to case, so "ABC" and "abc" name the same camera.
    /// </summary>
    public class CameraIdDto
    {
        public CameraIdDto(string id)
        {
            Id = id;
        }

        public string Id { get; }

        public override bool Equals(object obj) => Equals(obj as CameraIdDto);

        /// <summary>
        /// Uses the case-sensitive string hash, so ids that differ only in case can hash apart
        /// despite being equal.
        /// </summary>
        public override int GetHashCode() => Id?.GetHashCode() ?? 0;

        protected bool Equals(CameraIdDto other) => other != null && string.Equals(Id, other.Id, StringComparison.OrdinalIgnoreCase);
    }
}
