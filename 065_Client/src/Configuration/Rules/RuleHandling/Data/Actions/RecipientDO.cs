/*
 * Holds one mail recipient of a rule action, a recipient type and an address, tied to a database
 * record on a server.
 */
using System;
using Telvonex.ClientCommunication.Servers;
using Client.Common;
using WindowsClientApi.Common.Mail;

namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
    public class RecipientDO : DbDo, ICloneable
    {
        public RecipientTypeDto RecipientType { get; set; }

        public string Address { get; set; }

        public RecipientDO(int? id, int? version, ServerId serverId, RecipientTypeDto type, string address)
            : base(id, version, serverId)
        {
            RecipientType = type;
            Address = address;
        }

        /// <summary>
        /// Leaves Id and Version null, ServerId empty, and RecipientType and Address at their
        /// defaults.
        /// </summary>
        private RecipientDO()
            : base(null, null, ServerId.Empty)
        {
        }

        #region Implementation of ICloneable

        /// <summary>
        /// Copies all five values into a new instance; the address string is shared, which is
        /// harmless because strings are immutable.
        /// </summary>
        public object Clone()
        {
            return new RecipientDO(Id, Version, ServerId, RecipientType, Address);
        }

        #endregion
    }
}
