/*
 * A wait applied after servers change, placed behind an interface so tests can swap in a version
 * without delays.
 */
using System.Threading.Tasks;

namespace Telvonex.ClientCommunication.Servers.Private
{
    /// <summary>
    /// Contains all the delays for awaiting events after servers have changed.
    /// </summary>
    /// <remarks>
    /// It is interface so it could be overridden by test code to e.g.
    /// remove delays in unit tests.
    /// </remarks>
    public interface IServersChangedEventNotifierDelays
    {
        /// <summary>
        /// Returns a task; the length of the delay is up to the implementation.
        /// </summary>
        Task ServerAddedDelayAsync();
    }
}
