/*
 * Declares an internal class that has only an empty parameterless constructor.
 */
namespace Telvonex.MediaEngine.Streaming
{
    internal class BitmapUtility
    {
        public BitmapUtility(){
        }
    }
}
