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
        /// Uses a case-insensitive string hash, so ids that differ only in case hash alike.
        /// </summary>
        public override int GetHashCode() => Id == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(Id);

        protected bool Equals(CameraIdDto other) => other != null && string.Equals(Id, other.Id, StringComparison.OrdinalIgnoreCase);
    }
}
