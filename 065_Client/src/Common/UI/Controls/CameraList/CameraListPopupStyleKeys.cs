/*
 * Supplies fixed string keys for camera item styles and the group header template.
 */
namespace Client.Common.UI.Controls.CameraList
{
    public static class CameraListPopupStyleKeys
    {
        /// <summary>
        /// Each getter returns the same literal every time, and a resource lookup only succeeds if
        /// its key matches that spelling exactly.
        /// </summary>
        public static string CameraItemDeafultStyleKey
        {
            get { return "CameraItemDeafultStyle"; }
        }

        public static string CameraItemBorderDeafultStyleKey
        {
            get { return "CameraItemBorderDeafultStyle"; }
        }

        public static string CameraListGroupHeaderTemplateKey
        {
            get { return "CameraListGroupHeaderTemplate"; }
        }
    }
}
