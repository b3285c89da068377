/*
 * Recorded event spanning an optional start and end time with a numeric id. It adds value equality
 * and a readable text form to the type and camera inherited from the base event.
 */
using System;
using ExternalApi.AcsApi.VideoSourceHandling.CameraCore.Dtos;
using System.Runtime.Serialization;

namespace ExternalApi.AcsApi.VideoSourceHandling.Events.Dtos
{
    public sealed class RecordedDurationEventDto : RecordedEventDto
    {
        public RecordedDurationEventDto(string type, CameraIdDto cameraId, DateTime? start, DateTime? end, int id) : base(type, cameraId)
        {
            Start = start;
            End = end;
            Id = id;
        }

        [DataMember]
        public DateTime? Start { get; set; }

        [DataMember]
        public DateTime? End { get; set; }

        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// Hashes the same five members that Equals compares, so equal instances produce equal
        /// hashes; changing one method without the other would break dictionary and set lookups.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(Type, CameraId, Start, End, Id);
        }

        /// <summary>
        /// Static object.Equals handles nulls in each member, so two events that both lack an end
        /// time compare equal on that field.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is RecordedDurationEventDto dto &&
                Equals(Type, dto.Type) &&
                Equals(CameraId, dto.CameraId) &&
                Equals(Start, dto.Start) &&
                Equals(End, dto.End) &&
                Equals(Id, dto.Id);
        }

        /// <summary>
        /// A null Start or End prints as nothing, so an open-ended event with id 7 and type motion
        /// shows as 7: motion, &lt;camera id&gt;, (&lt;start&gt; - ).
        /// </summary>
        public override string ToString()
        {
            return $"{Id}: {Type}, {CameraId.Id}, ({Start} - {End})";
        }
    }
}
