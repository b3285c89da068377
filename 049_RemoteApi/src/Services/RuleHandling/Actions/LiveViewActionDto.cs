using WindowsClientApi.Common;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Actions
{
    /// <summary>
    /// Dto object for LiveView action
    /// </summary>
    [DataContract]
    public class LiveViewActionDto: ActionDto
    {
        /// <summary>
        /// The camera id of the device that should be shown.
        /// </summary>
        [DataMember]
        public int? CameraId { get; set; }

        /// <summary>
        /// The view id of the should be shown.
        /// </summary>
        [DataMember]
        public int? ViewId { get; set; }

        /// <summary>
        /// The camera should be brought to the front regardless of being hidden before or not.
        /// </summary>
        [DataMember]
        public bool BringToFront { get; set; }

        /// <summary>
        /// The ptz preset that should be shown / activated
        /// </summary>
        [DataMember]
        public string PtzPreset { get; set; }

        /// <summary>
        /// True: the camera that triggered the rule is shown instead of CameraId.
        /// </summary>
        [DataMember]
        public bool UseTriggeredCamera { get; set; }

        /// <summary>
        /// The name of the ptz preset that should be activated.
        /// </summary>
        [DataMember]
        public string PtzPresetName { get; set; }

        /// <summary>
        /// The token of the ptz preset that should be activated.
        /// </summary>
        [DataMember]
        public string PtzPresetToken { get; set; }

        /// <summary>
        /// The view shown in the hotspot, if any.
        /// </summary>
        [DataMember]
        public int? HotspotViewId { get; set; }

        /// <summary>
        /// Creates an instance of <see cref="LiveViewActionDto"/>
        /// </summary>
        /// <param name="id">Id of the action. Null if not yet added to the database.</param>
        /// <param name="version">Version of the action. Null if not yet added to the database.</param>
        public LiveViewActionDto(int? id, int? version) : base(id, version, ActionType.LiveView)
        {
        }
    }

    /// <summary>
    /// Event arguments to hold information about change live view call counter.
    /// </summary>
    [DataContract]
    public class LiveViewRemoteEventArgs: ServerEventArgs
    {
        /// <summary>
        /// Live view call dto.
        /// </summary>
        [DataMember]
        public LiveViewActionDto LiveViewAction { get; set; }

        /// <summary> Creates an instance of the LiveViewEventArgs class.</summary>
        /// <param name="liveViewAction">The action that triggered a live view on the client.</param>
        public LiveViewRemoteEventArgs(LiveViewActionDto liveViewAction)
        {
            // The whole action is passed on, so the client gets the camera, view, front-raising
            // and preset choices in one object.
            LiveViewAction = liveViewAction;
        }

        /// <summary> Creates an instance of the LiveViewEventArgs class from the action's values.</summary>
        public LiveViewRemoteEventArgs(int? cameraId, int? viewId, bool bringToFront, int? hotspotViewId, string actionId)
        {
            CameraId = cameraId;
            ViewId = viewId;
            BringToFront = bringToFront;
            HotspotViewId = hotspotViewId;
            ActionId = actionId;
        }

        /// <summary> Creates an instance from the action's values, for an action of the given server.</summary>
        public LiveViewRemoteEventArgs(int? cameraId, int? viewId, bool bringToFront, int? hotspotViewId, string actionId, System.Guid serverId)
            : base(serverId)
        {
            CameraId = cameraId;
            ViewId = viewId;
            BringToFront = bringToFront;
            HotspotViewId = hotspotViewId;
            ActionId = actionId;
        }

        /// <summary>The camera to show, if any.</summary>
        [DataMember]
        public int? CameraId { get; set; }

        /// <summary>The view to show, if any.</summary>
        [DataMember]
        public int? ViewId { get; set; }

        /// <summary>True: the client window is brought to the front.</summary>
        [DataMember]
        public bool BringToFront { get; set; }

        /// <summary>The hotspot view the camera or view is shown in, if any.</summary>
        [DataMember]
        public int? HotspotViewId { get; set; }

        /// <summary>The id of the action that triggered the live view (to release its hotspot later).</summary>
        [DataMember]
        public string ActionId { get; set; }

        /// <summary>True: an action still running, sent again when the client reconnects.</summary>
        [DataMember]
        public bool IsRestoredAction { get; set; }
    }
}
