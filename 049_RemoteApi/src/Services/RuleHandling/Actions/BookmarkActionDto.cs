using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Actions
{
    /// <summary>
    /// Dto object for the action that adds a bookmark to a camera's recording.
    /// </summary>
    [DataContract]
    public class BookmarkActionDto : ActionDto
    {
        [DataMember]
        public int? CameraId { get; set; }

        [DataMember]
        public string BookmarkName { get; set; }

        [DataMember]
        public string BookmarkDescription { get; set; }

        public BookmarkActionDto(int? id, int? version)
            : base(id, version, ActionType.Bookmark)
        {
        }
    }
}
