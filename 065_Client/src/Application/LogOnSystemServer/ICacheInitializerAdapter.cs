/*
 * Declares a single parameterless Initialize operation with no return value.
 */
namespace Client.Application.LogOnSystemServer
{
    public interface ICacheInitializerAdapter
    {
        void Initialize();
    }
}
