/*
 * Starts a command asynchronously. Arguments default to empty and the window style to normal.
 */
using System.Diagnostics;
using System.Threading.Tasks;

namespace Client.Common.OS
{
    public interface IShell
    {
        Task StartAsync(string command, string arguments = "", ProcessWindowStyle windowStyle = ProcessWindowStyle.Normal);
    }
}
