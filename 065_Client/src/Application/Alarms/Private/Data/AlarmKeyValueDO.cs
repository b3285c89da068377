/*
 * Holds one key/value detail of an alarm, such as a device name or drive path, as dependency
 * properties, and clones itself so AlarmDO.UpdateObject can copy the list without sharing entries.
 */
#region

using System;
using Telvonex.ClientCommunication.Servers;
using Client.Common;
using WindowsClientApi.Common.AlarmHandling;

#endregion

namespace Client.Application.Alarms.Private.Data
{
	public class AlarmKeyValueDO : DbDo, ICloneable
	{
		public AlarmKeyValueDO(int? id, int? version, ServerId serverId)
			: base(id, version, serverId)
		{
		}

		public static readonly System.Windows.DependencyProperty KeyProperty = System.Windows.DependencyProperty.Register("Key", typeof(AlarmKey), typeof(AlarmKeyValueDO));
		/// <summary>
		/// The field is named ValueProperty, but it is registered as "StringValue" to match the CLR
		/// property, which binding paths must use.
		/// </summary>
		public static readonly System.Windows.DependencyProperty ValueProperty = System.Windows.DependencyProperty.Register("StringValue", typeof(string), typeof(AlarmKeyValueDO));

		public AlarmKey Key
		{
			get
			{
				return (AlarmKey)GetValue(KeyProperty);
			}

			set
			{
				SetValue(KeyProperty, value);
			}
		}

		public string StringValue
		{
			get
			{
				return (string)GetValue(ValueProperty);
			}

			set
			{
				SetValue(ValueProperty, value);
			}
		}

		public object Clone()
		{
			// The clone keeps the Id, Version and ServerId, so it still refers to the same stored
			// record.
			var keyValue = new AlarmKeyValueDO(this.Id, this.Version, this.ServerId);
			keyValue.Key = this.Key;
			keyValue.StringValue = this.StringValue;
			return keyValue;
		}
	}
}
