using Client.Common.Cache.Cameras;
using System.Text.RegularExpressions;

namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
    using System.Text;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Client.Common;
    using Telvonex.Core.Logging;
    using WindowsClientApi.Services.RuleHandling.Actions;
    using Client.Properties;
    using System.Globalization;

    /// <summary>
    /// Represents the data structure for adding a bookmark to a camera.
    /// </summary>
    public class BookmarkActionModel : ActionModel
    {
        /// <summary>
        /// Used only to look up the bookmarked camera's name for the description.
        /// </summary>
        private readonly ICameraCacheService cameraCacheService;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="BookmarkActionModel"/> class.
        /// </summary>
        /// <param name="id">The Id of the DO storage.</param>
        /// <param name="version">The version of the DO storage.</param>
        /// <param name="serverId">The Server id.</param>
        public BookmarkActionModel(int? id, int? version, ServerId serverId) 
            : base(id, version, serverId, ActionType.Bookmark)
        {
            this.cameraCacheService = ServiceLocator.Get<ICameraCacheService>();
        }

        /// <summary>
        /// Gets or sets the bookmark name.
        /// </summary>
        public string BookmarkName
        {
            // Name, description and camera id are stored through Get and Set, keyed by the
            // property name.
            get => this.Get<string>();
            set => this.Set(value);
        }

        /// <summary>
        /// Gets or sets the bookmark description.
        /// </summary>
        public string BookmarkDescription
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        /// <summary>
        /// Gets or sets the camera id.
        /// </summary>
        public int? CameraId
        {
            get => this.Get<int?>();
            set => this.Set(value);
        }

        /// <inheritdoc />
        public override string Description
        {
            get
            {
                var descriptionSb = new StringBuilder();

                // Without a camera id the description is an empty string, not a fallback text.
                if (this.CameraId.HasValue)
                {
                    var camera = this.cameraCacheService.FindCamera(new CameraId(this.CameraId, this.ServerId));
                    // A camera missing from the cache logs an error and leaves the description
                    // empty.
                    if (camera != null)
                    {
                        descriptionSb.Append(string.Format(
                            CultureInfo.CurrentCulture,
                            Regex.Unescape(Resources.BookmarkActionDO_Description_AddBookmarkToCamera),
                            camera.Name));
                    }
                    else
                    {
                        Log.Error("Failed to get camera by ID.");
                    }
                }

                return descriptionSb.ToString();
            }
        }

        /// <inheritdoc />
        public override bool IsValid => true;

        /// <inheritdoc />
        public override object Clone()
        {
            // Clone keeps Id and Version so it still refers to the stored action.
            var model = new BookmarkActionModel(this.Id, this.Version, this.ServerId)
            {
                CameraId = this.CameraId,
                BookmarkName = this.BookmarkName,
                BookmarkDescription = this.BookmarkDescription,
            };

            return model;
        }

        /// <inheritdoc />
        public override object Copy()
        {
            // Null Id and Version make the copy a new action when saved. The camera and bookmark
            // texts are unchanged.
            var model = new BookmarkActionModel(null, null, this.ServerId)
            {
                CameraId = this.CameraId,
                BookmarkName = this.BookmarkName,
                BookmarkDescription = this.BookmarkDescription,
            };

            return model;
        }
    }
}
