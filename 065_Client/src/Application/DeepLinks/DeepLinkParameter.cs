/*
 * Query parameter names read from parsed deep links. ParseDeepLink stores keys unchanged in a
 * default, case-sensitive dictionary, so a link must use exactly this casing. For example,
 * cameraId decides whether a live link waits for a Camera flush and whether its server must be
 * ready first.
 */
namespace Client.Application.DeepLinks
{
    internal class DeepLinkParameter
    {
        public const string ServerId = "serverId";
        public const string SystemId = "systemId";
        public const string CameraId = "cameraId";
        public const string CameraIds = "cameraIds";
        public const string DeviceId = "deviceId";
        public const string ViewId = "viewId";
        public const string ViewIds = "viewIds";
        public const string TimeStamp = "timestamp";
        public const string ExportMarkerStart = "exportMarkerStart";
        public const string ExportMarkerStop = "exportMarkerStop";
        public const string ExportStart = "exportStart";
        public const string ExportStop = "exportStop";
        public const string ExportNotes = "exportNotes";
        public const string SilentExport = "silentExport";
        public const string Mode = "mode";
        public const string WebPageId = "webPageId";
        public const string Page = "page";
        public const string HotkeyFunction = "function";
        public const string PlaybackSpeed = "playbackSpeed";
        public const string AutoPlay = "autoPlay";
        public const string ReuseTab = "reuseTab";
        public const string QueryString = "queryString";
    }
}
