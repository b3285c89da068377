/*
 * A sequence of output lines with a flag reporting whether output has completed.
 */
using System.Collections;

namespace DatabaseManagement.Tools;

internal interface IProcessOutputLineStreamer : IEnumerable<string>
{
    bool OutputCompleted { get; }
}
