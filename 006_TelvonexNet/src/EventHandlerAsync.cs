/*
 * Event handler signature whose handlers return a Task, so the code raising the event can await
 * them.
 */
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace Telvonex.Net
{
    public delegate Task EventHandlerAsync<in TEventArgs>([CanBeNull] object sender, TEventArgs e);
}
