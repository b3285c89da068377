/*
 * Holds a style resource key; the property returns one fixed literal.
 */
namespace Client.Recordings.VideoRedaction.Private
{
    public static class VideoRedactionStyleKeys
    {
        public static string ListViewItemDefaultStyleKey => "VideoRedactionListViewItemDefaultStyleKey";
    }
}
