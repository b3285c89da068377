/*
 * Log model for audit entries; it takes its group label from resources and always reports itself
 * as acknowledged, whatever value is set.
 */
namespace Client.Logs.Data
{
    using Client.Properties;

    using Telvonex.ClientCommunication.Servers;

    /// <summary>
    /// The audit log model.
    /// </summary>
    public class AuditLogModel : LogModelBase
    {
        public AuditLogModel(int? id, int? version, ServerId serverId) : base(id, version, serverId)
        {
        }

        /// <inheritdoc />
        public override string LogGroupType => Resources.AuditLogModel_LogGroupType;

        /// <inheritdoc />
        public override bool Acknowledged => true;
    }
}
