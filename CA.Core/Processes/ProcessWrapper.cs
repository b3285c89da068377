namespace CA.Core.Processes
{
    using System.Diagnostics;

    /// <summary>
    /// IProcessWrapper over System.Diagnostics.Process.
    /// </summary>
    public class ProcessWrapper : Process, IProcessWrapper
    {
    }
}
