/*
 * Starts a process described by a ProcessStartInfo, behind an interface.
 */
using System.Diagnostics;

namespace Client.Configuration.Application.ServerLists.Private.Utility;

internal interface IProcessWrapper
{
    void Start(ProcessStartInfo startInfo);
}
