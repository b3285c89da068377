/*
 * Holds one email recipient's type and address as a database model. It can be cloned, keeping Id
 * and Version, or copied, which clears both while keeping the server, type and address.
 */
using WindowsClientApi.Common.Mail;
using System;
using Telvonex.ClientCommunication.Servers;
using Client.Common;

namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
    public class RecipientModel : DatabaseModel, ICloneable
    {
        public RecipientModel(int? id, int? version, ServerId serverId, RecipientTypeDto type, String address)
            : base(id, version, serverId)
        {
            RecipientType = type;
            Address = address;
        }

        /// <summary>
        /// Creates a recipient with no id, version or server, and leaves the type and address
        /// unset.
        /// </summary>
        private RecipientModel()
            : base(null, null, ServerId.Empty)
        {
        }

        public RecipientTypeDto RecipientType
        {
            get { return Get<RecipientTypeDto>(); }
            set { Set(value); }
        }

        public string Address
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public object Clone()
        {
            return new RecipientModel(Id, Version, ServerId, RecipientType, Address);
        }

        public object Copy()
        {
            return new RecipientModel(null, null, ServerId, RecipientType, Address);
        }
    }
}
