using System;
using System.Globalization;

namespace AcsCore.MediaFileFormat
{
    /// <summary>
    /// Identifies one pair of media and index files a recording writer writes.
    /// </summary>
    public struct FileWriterId : IEquatable<FileWriterId>
    {
        public FileWriterId(int id)
        {
            Id = id;
        }

        public int Id { get; }

        public bool Equals(FileWriterId other) => Id == other.Id;

        public override bool Equals(object obj) => obj is FileWriterId other && Equals(other);

        public override int GetHashCode() => Id;

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "file writer {0}", Id);
    }
}
