using System;

namespace AcsServiceControl.SingleInstance
{
    /// <summary>
    /// One service control per user and version: the first copy holds the mutex and listens; a later copy wakes it.
    /// </summary>
    public interface IServiceControlSingleInstanceService : IDisposable
    {
        bool IsAnInstanceAlreadyRunning();

        void StartListener(ServiceControl.Process.IActivateApplication activeApplication);
    }
}
