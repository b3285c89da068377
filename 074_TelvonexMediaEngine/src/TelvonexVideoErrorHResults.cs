/*
 * Error kinds numbered from zero; SoftwareRendering and OpeningWhileClosing take the implicit
 * values 1 and 2.
 */
namespace Telvonex.MediaEngine
{
    public enum TelvonexVideoErrorHResults
    {
        Undefined = 0,
        SoftwareRendering,
        OpeningWhileClosing
    }
}
