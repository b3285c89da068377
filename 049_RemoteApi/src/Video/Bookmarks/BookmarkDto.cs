/*
 * A bookmark on a recording: name, description, creation and marked time, recording sequence,
 * optional camera and a recording lock flag. The four constructors only pass the optional server
 * id and the nullable id and version to the base; all data properties are set afterwards.
 */
using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.Bookmarks
{
    [DataContract]
    public class BookmarkDto : DBDto
    {
        public BookmarkDto()
            : base(null, null)
        {
        }

        public BookmarkDto(Guid serverId) : base(serverId, null, null)
        {
        }

        public BookmarkDto(int? id, int? version) : base(id, version)
        {
        }

        public BookmarkDto(Guid serverId, int? id, int? version) : base(serverId, id, version)
        {
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public DateTime CreationDate { get; set; }

        [DataMember]
        public DateTime Time { get; set; }

        [DataMember]
        public int RecordingSequenceId { get; set; }

        [DataMember]
        public int? CameraId { get; set; }

        [DataMember]
        public bool RecordingLock { get; set; }
    }
}
