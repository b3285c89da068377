/*
 * Carries the outcome of an add-bookmark request: the bookmark, and a flag telling whether it was
 * actually added.
 */
using System.Runtime.Serialization;

using WindowsClientApi.Common;

namespace WindowsClientApi.Video.Bookmarks {

    [DataContract]
	public class AddBookmarkResultDto : Dto {

		public AddBookmarkResultDto(BookmarkDto bookmark, bool isBookmarkAdded) {
			Bookmark = bookmark;
			IsBookmarkAdded = isBookmarkAdded;
		}

		[DataMember]
		public BookmarkDto Bookmark {
			get;
			private set;
		}

		[DataMember]
		public bool IsBookmarkAdded {
			get;
			private set;
		}
	}
}
