using CA.Core.Processes;

namespace ServiceControl.Components.NetworkLogging
{
    /// <summary>
    /// Finds dumpcap and prepares its process (WireSharkProcessService).
    /// </summary>
    public interface IWiresharkProcessService
    {
        bool IsWireSharkInstalled();
        string GetWiresharkStartArguments(string outputFilePath);
        bool TryCreateWiresharkProcess(string arguments, out IProcessWrapper result);
    }
}
