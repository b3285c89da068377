/*
 * Log model for event entries; it uses the Event resource as its group label and always reports
 * itself as acknowledged.
 */
namespace Client.Logs.Data
{
    using Client.Properties;

    using Telvonex.ClientCommunication.Servers;

    /// <summary>
    /// The event log model.
    /// </summary>
    public class EventLogModel : LogModelBase
    {
        public EventLogModel(int? id, int? version, ServerId serverId) : base(id, version, serverId)
        {
        }

        /// <inheritdoc />
        public override string LogGroupType => Resources.Event;

        /// <inheritdoc />
        public override bool Acknowledged => true;
    }
}
