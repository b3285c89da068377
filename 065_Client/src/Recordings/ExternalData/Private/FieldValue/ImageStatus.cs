/*
 * Lists the states of an image: collapsed, loading, ready or error.
 */
namespace Client.Recordings.ExternalData.Private.FieldValue
{
    internal enum ImageStatus
    {
        Collapsed,
        Loading,
        Ready,
        Error
    }
}
