namespace CA.Core.Processes
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// A process that is set up first and started later through IProcessService.
    /// </summary>
    public interface IProcessWrapper : IDisposable
    {
        event EventHandler Exited;

        ProcessStartInfo StartInfo { get; set; }

        bool EnableRaisingEvents { get; set; }

        bool Start();

        void Kill();

        void WaitForExit();
    }
}
