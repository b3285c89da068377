/*
 * Declares a single call that registers a font resolver.
 */
namespace Client.Recordings.ExternalData
{
    public interface IFontService
    {
        void RegisterFontResolver();
    }
}
