/*
 * Start and stop contract that the WPF App calls around the application's lifetime.
 */
using System.Collections.Generic;

namespace FensaRia
{
    public interface IApplicationService
    {
        void Start(IEnumerable<string> applicationArguments);
        void Stop();
    }
}
