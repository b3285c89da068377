/*
 * Bindable alarm procedure model whose FileName is stored through the DatabaseModel base, with two
 * ways to duplicate it.
 */
using Client.Common;

using Telvonex.ClientCommunication.Servers;

namespace Client.Application.Alarms
{
    /// <summary>
    /// Clonable binding class
    /// </summary>
    public class AlarmProcedure : DatabaseModel
    {
        public AlarmProcedure(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
        }

        public string FileName
        {
            get { return this.Get<string>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Keeps Id and Version, so the clone refers to the same stored record.
        /// </summary>
        public object Clone()
        {
            return new AlarmProcedure(this.Id, this.Version, ServerId)
            {
                FileName = this.FileName
            };
        }

        /// <summary>
        /// Drops Id and Version but keeps ServerId and FileName, so the copy has no record
        /// identity.
        /// </summary>
        public object Copy()
        {
            return new AlarmProcedure(null, null, ServerId)
            {
                FileName = this.FileName
            };
        }
    }
}
