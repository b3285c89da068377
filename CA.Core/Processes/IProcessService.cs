namespace CA.Core.Processes
{
    using System;

    /// <summary>
    /// Starts processes and opens addresses with the program the system gives them.
    /// </summary>
    public interface IProcessService
    {
        bool TryOpen(Uri address);

        bool TryStartProcess(IProcessWrapper process);
    }
}
