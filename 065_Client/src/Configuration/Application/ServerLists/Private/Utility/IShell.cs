/*
 * Asynchronously runs a command; arguments default to empty and the window style defaults to
 * normal.
 */
using System.Diagnostics;
using System.Threading.Tasks;

namespace Client.Configuration.Application.ServerLists.Private.Utility;

internal interface IShell
{
    Task StartAsync(string command, string arguments = "",
         ProcessWindowStyle windowStyle = ProcessWindowStyle.Normal);
}
