/*
 * Data contracts for the camera view list response. Views are keyed by a ViewIdDto, which pairs a
 * server Guid with a number and compares by value. Cameras carry their media profiles, and
 * WindowDto gives a start index and an element count. All properties have private setters. Only
 * ViewIdDto has a constructor; the other classes never assign their properties in this code, so
 * their values come through data contract deserialization.
 */
using Telvonex.PrirorioApi.Video.CameraCore.Dtos;
using Telvonex.PrirorioApi.Video.MediaProfiles.Dtos;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Telvonex.PrirorioApi.Video.CameraViewList.Dtos
{
    [DataContract]
    public class ViewIdDto
    {
        public ViewIdDto(Guid serverId,
                         int id)
        {
            this.Id = id;
            this.ServerId = serverId;
        }

        [DataMember]
        public Guid ServerId { get; private set; }

        [DataMember]
        public int Id { get; private set; }

        /// <summary>
        /// Handles nulls by reference first, so two nulls are equal and one null is unequal. Only
        /// after that does it compare ServerId and Id.
        /// </summary>
        public static bool operator ==(ViewIdDto x, ViewIdDto y)
        {
            if (ReferenceEquals(x, null) && ReferenceEquals(y, null))
            {
                return true;
            }

            if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
            {
                return false;
            }

            return x.ServerId == y.ServerId && x.Id == y.Id;
        }

        public static bool operator !=(ViewIdDto x, ViewIdDto y)
        {
            return !(x == y);
        }

        public override bool Equals(object obj)
        {
            // `as` gives null for any other type, so such objects compare unequal.
            return Equals(obj as ViewIdDto);
        }

        public override int GetHashCode()
        {
            // XORs the two field hashes, so ids that Equals treats as equal always hash the same.
            return this.Id.GetHashCode() ^ this.ServerId.GetHashCode();
        }

        public bool Equals(ViewIdDto other)
        {
            // This goes through the overloaded == operator, whose reference checks catch null
            // before any field is read, so it does not recurse.
            if (other == null)
            {
                return false;
            }

            return this.ServerId == other.ServerId && this.Id == other.Id;
        }
    }

    [DataContract]
    public class ViewDto
    {
        [DataMember]
        public ViewIdDto Id { get; private set; }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public int NumberOfCameras { get; private set; }

        [DataMember]
        public int NumberOfViews { get; private set; }
    }

    [DataContract]
    public class CameraDto
    {
        [DataMember]
        public CameraIdDto Id { get; private set; }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public IList<MediaProfileDto> MediaProfiles { get; private set; }
    }

    /// <summary>
    /// A range given as a start position plus a count; the facade takes one window for cameras and
    /// one for views.
    /// </summary>
    [DataContract]
    public class WindowDto
    {
        [DataMember]
        public int StartIndex { get; private set; }

        [DataMember]
        public int NumberOfElements { get; private set; }
    }

    [DataContract]
    public class GetCameraViewListRspDto
    {
        [DataMember]
        public IList<ViewDto> Views { get; private set; }

        [DataMember]
        public IList<CameraDto> Cameras { get; private set; }
    }
}
