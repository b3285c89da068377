/*
 * Contract for starting a process from a prepared ProcessStartInfo.
 */
using System.Diagnostics;

namespace Client.Common.OS.Private
{
    public interface IProcess
    {
        void Start(ProcessStartInfo startInfo);
    }
}
