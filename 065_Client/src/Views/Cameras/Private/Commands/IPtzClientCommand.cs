/*
 * A single PTZ operation that runs asynchronously through ExecuteAsync.
 */
namespace Client.Views.Cameras.Private.Commands
{
    using System.Threading.Tasks;

    public interface IPtzClientCommand
    {
        Task ExecuteAsync();
    }
}
