/*
 * A value-compared id for a media profile, made of a server Guid and a number. The == operator,
 * Equals and GetHashCode all go by these two fields. An extra Equals overload matches a profile id
 * against a CameraIdDto on the same fields.
 */
using Telvonex.PrirorioApi.Video.CameraCore.Dtos;
using System;
using System.Runtime.Serialization;

namespace Telvonex.PrirorioApi.Video.MediaProfiles.Dtos
{
    [DataContract]
    public class MediaProfileIdDto
    {
        public MediaProfileIdDto(Guid serverId, int id)
        {
            this.Id = id;
            this.ServerId = serverId;
        }

        [DataMember]
        public Guid ServerId { get; private set; }

        [DataMember]
        public int Id { get; private set; }

        /// <summary>
        /// Only the left side needs a null check. For a non-null x, Equals returns false when y is
        /// null, so one null still compares unequal.
        /// </summary>
        public static bool operator ==(MediaProfileIdDto x, MediaProfileIdDto y)
        {
            if (ReferenceEquals(x, null) && ReferenceEquals(y, null))
            {
                return true;
            }

            if (ReferenceEquals(x, null))
            {
                return false;
            }

            return x.Equals(y);
        }

        public static bool operator !=(MediaProfileIdDto x, MediaProfileIdDto y)
        {
            return !(x == y);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as MediaProfileIdDto);
        }

        public override int GetHashCode()
        {
            // Same XOR of field hashes as the equality fields, which keeps equal ids in the same
            // hash bucket.
            return this.Id.GetHashCode() ^ this.ServerId.GetHashCode();
        }

        public bool Equals(MediaProfileIdDto other)
        {
            // ReferenceEquals avoids calling this type's own == operator, which would call back
            // into Equals.
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            return this.ServerId == other.ServerId && this.Id == other.Id;
        }

        /// <summary>
        /// Compares by ServerId and Id only. Equals(object) and == never reach this overload,
        /// because they cast to or take MediaProfileIdDto.
        /// </summary>
        public bool Equals(CameraIdDto other)
        {
            if (other == null)
            {
                return false;
            }

            return this.ServerId == other.ServerId && this.Id == other.Id;
        }
    }
}
