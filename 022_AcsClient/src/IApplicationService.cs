using System.Collections.Generic;
using System.Threading.Tasks;

namespace AcsClient;

/// <summary>
/// Drives the application lifetime. Start is called once; stopping has a UI-thread part and an
/// asynchronous part.
/// </summary>
internal interface IApplicationService
{
    /// <summary>
    /// Start the service. This should only be called once during an app instance lifetime.
    /// </summary>
    void Start(IEnumerable<string> applicationArguments);

    void StopOnUIThread();

    Task StopAsync();
}
