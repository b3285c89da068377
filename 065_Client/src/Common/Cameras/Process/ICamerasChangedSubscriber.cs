namespace Client.Common.Cameras.Process
{
    using System.Threading.Tasks;

    /// <summary>
    /// Told by <see cref="ICamerasChangedService"/> when the cameras change (added, changed, deleted or
    /// flushed).
    /// </summary>
    public interface ICamerasChangedSubscriber
    {
        Task CamerasChangedAsync();
    }
}
