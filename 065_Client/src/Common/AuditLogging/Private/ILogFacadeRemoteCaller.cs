namespace Client.Common.AuditLogging.Private
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;

    /// <summary>
    ///     Interface for accessing the log facade.
    /// </summary>
    internal interface ILogFacadeRemoteCaller
    {
        /// <summary>
        ///     Sends log entries to the server.
        /// </summary>
        /// <param name="entries">The entries to be sent.</param>
        /// <param name="serverId">The server id.</param>
        /// <returns>Returns an instance of Task.</returns>
        Task AddUserTriggedEntriesAsync(IList<AddLogObject> entries, ServerId serverId);
    }
}
