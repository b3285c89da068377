/*
 * Three-valued code whose zero member, NotSet, is also its default value.
 */
namespace Client.Recording.StreamBuffer
{
    public enum FrameTamperedCode
    {
        NotSet = 0,
        Invalid = 1,
        Unknown = 2
    }
}
