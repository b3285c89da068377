/*
 * Data template keys for camera columns and address display, each returning its own property name
 * via nameof, so the key text and the property name stay identical and any dictionary entry must
 * match them.
 */
namespace Client.Themes.StyleKeys
{
    public static class AcsTemplateKeys
    {
        public static string CameraSnapshotOrIconTemplate => nameof(CameraSnapshotOrIconTemplate);
        public static string CameraNameColumnTemplate => nameof(CameraNameColumnTemplate);
        public static string CameraAddressColumnTemplate => nameof(CameraAddressColumnTemplate);
        public static string HyperLinkAddressTemplate => nameof(HyperLinkAddressTemplate);
        public static string TextAddressTemplate => nameof(TextAddressTemplate);
        public static string CameraManufacturerColumnTemplate => nameof(CameraManufacturerColumnTemplate);
        public static string CameraMacAddressColumnTemplate => nameof(CameraMacAddressColumnTemplate);
        public static string CameraModelColumnTemplate => nameof(CameraModelColumnTemplate);
    }
}
