namespace Client.LiveView.Ptz.Private.Commands
{
    using System.Threading.Tasks;

    /// <summary>
    /// One PTZ request to the server, run by <see cref="PtzClientCommand.ExecuteAsync"/>.
    /// </summary>
    public interface IPtzClientCommand
    {
        Task ExecuteAsync();
    }
}
