/*
 * Lists the background modes a redaction mask can be given.
 */
namespace Client.Recordings.VideoRedaction.Private.Data
{
    public enum MaskBackground
    {
        None,
        Clear,
        Blur,
        Black
    }
}
