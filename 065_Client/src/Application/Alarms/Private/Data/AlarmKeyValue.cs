/*
 * Pairs an alarm key with a string value as a database model, keeping both properties in the base
 * class's name-keyed Get and Set storage.
 */
using Telvonex.ClientCommunication.Servers;
using Client.Common;
using WindowsClientApi.Common.AlarmHandling;
using System;

namespace Client.Application.Alarms.Private.Data
{
    public class AlarmKeyValue : DatabaseModel, ICloneable
    {
        public AlarmKeyValue(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
        }

        public AlarmKey Key
        {
            get => Get<AlarmKey>(nameof(Key));
            set => Set(value, nameof(Key));
        }

        public string StringValue
        {
            get => Get<string>(nameof(StringValue));
            set => Set(value, nameof(StringValue));
        }

        /// <summary>
        /// Builds a new instance with the same Id, Version and ServerId, then sets Key and
        /// StringValue through the setters.
        /// </summary>
        public object Clone()
        {
            return new AlarmKeyValue(Id, Version, ServerId)
            {
                Key = this.Key,
                StringValue = this.StringValue
            };
        }
    }
}
