/*
 * Holds one alarm as WPF dependency properties so the UI can bind to it, with its server identity
 * kept by the DbDo base. Two values are never stored: the displayed title and description are
 * rebuilt by AlarmTranslator from the alarm type, the raw text and the key/value list on every
 * read. UpdateObject copies another alarm's state into this one after the base update succeeds,
 * cloning the key values, procedure and recordings instead of sharing them.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Client.Application.Alarms.Private.Data;
using Client.Common;
using Client.Recording.Recordings;
using WindowsClientApi.Common.AlarmHandling;

#endregion

namespace Client.Application.Alarms
{
	public class AlarmDO : DbDo
	{
		public static readonly DependencyProperty TimestampProperty = DependencyProperty.Register("Timestamp", typeof(DateTime),
			typeof(AlarmDO));

		public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string),
			typeof(AlarmDO));

		public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string),
			typeof(AlarmDO));

		/// <summary>
		/// This registration is private while the others are public, so outside code can reach
		/// Recordings only through its CLR wrapper.
		/// </summary>
		private static readonly DependencyProperty RecordingsProperty = DependencyProperty.Register("Recordings", typeof(RecordingsList),
			typeof(AlarmDO));

		public static readonly DependencyProperty AlarmTypeProperty = DependencyProperty.Register("AlarmType", typeof(AlarmType),
			typeof(AlarmDO));

		public static readonly DependencyProperty AlarmKeyValuesProperty = DependencyProperty.Register("AlarmKeyValues",
			typeof(IList<AlarmKeyValueDO>),
			typeof(AlarmDO));

		public static readonly DependencyProperty AlarmProcedureProperty = DependencyProperty.Register("AlarmProcedure",
			typeof(AlarmProcedureDO),
			typeof(AlarmDO));

		public static readonly DependencyProperty AcknowledgedProperty = DependencyProperty.Register("Acknowledged",
			typeof(bool),
			typeof(AlarmDO));
 
		public DateTime Timestamp
		{
			get { return (DateTime)GetValue(TimestampProperty); }
			set { SetValue(TimestampProperty, value); }
		}

		/// <summary>
		/// ToLocalTime leaves a Local-kind value unchanged and treats an Unspecified-kind value as
		/// UTC, so the result depends on the Kind the server timestamp was created with.
		/// </summary>
		public DateTime LocalTimestamp
		{
			get { return Timestamp.ToLocalTime(); }
		}

		public string Title
		{
			get { return (string)GetValue(TitleProperty); }
			set
			{
				SetValue(TitleProperty, value);
			}
		}

		/// <summary>
		/// Gets the localized title.
		/// </summary>
		public string UITitle
		{
			// Recomputed on each read and not backed by a dependency property, so changing
			// AlarmType, Title or AlarmKeyValues raises no change notification for this value.
			get { return Private.Data.AlarmTranslator.TranslateToTitleString(this); }
		}

		public string Message
		{
			get { return (string)GetValue(MessageProperty); }
			set
			{
				SetValue(MessageProperty, value);
			}
		}

		/// <summary>
		/// Gets the localized description.
		/// </summary>
		public string Description
		{
			get { return Private.Data.AlarmTranslator.TranslateToDescriptionString(this); }
		}

		public RecordingsList Recordings
		{
			get { return (RecordingsList)GetValue(RecordingsProperty); }
			set { SetValue(RecordingsProperty, value); }
		}

		public AlarmType AlarmType
		{
			get { return (AlarmType)GetValue(AlarmTypeProperty); }
			set { SetValue(AlarmTypeProperty, value); }
		}

		public IList<AlarmKeyValueDO> AlarmKeyValues
		{
			get { return (IList<AlarmKeyValueDO>)GetValue(AlarmKeyValuesProperty); }
			set { SetValue(AlarmKeyValuesProperty, value); }
		}

		public AlarmProcedureDO AlarmProcedure
		{
			get { return (AlarmProcedureDO)GetValue(AlarmProcedureProperty); }
			set { SetValue(AlarmProcedureProperty, value); }
		}

		public bool Acknowledged
		{
			get { return (bool)GetValue(AcknowledgedProperty); }
			set { SetValue(AcknowledgedProperty, value); }
		}

		public AlarmDO(int? id, int? version, ServerId serverId) : base(id, version, serverId)
		{
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>
		/// A string that represents the current object.
		/// </returns>
		public override string ToString()
		{
			// The three parts are joined with semicolons, for example "<local time>;Motion
			// title;Motion description", using each value's default string form.
			return string.Join(";", LocalTimestamp, UITitle, Description);
		}

		protected override bool UpdateObject(DbDo dependencyObject)
		{
			var alarmDo = dependencyObject as AlarmDO;
			// An argument that is not an AlarmDO is reported as a null argument, just like a real
			// null.
			if (alarmDo == null)
				throw new ArgumentNullException("dependencyObject");

			// If the base update refuses, nothing below is copied and the caller sees false.
			if (!base.UpdateObject(alarmDo))
				return false;

			Acknowledged = alarmDo.Acknowledged;
			// Each key/value is cloned so the two alarms never share entries; the list becomes a
			// plain List even when the source held an ObservableCollection.
			AlarmKeyValues = alarmDo.AlarmKeyValues
				.Select(keyValue => (keyValue.Clone() as AlarmKeyValueDO))
				.ToList();
			AlarmProcedure = (alarmDo.AlarmProcedure != null) ? alarmDo.AlarmProcedure.Clone() as AlarmProcedureDO : null;
			AlarmType = alarmDo.AlarmType;
			Timestamp = alarmDo.Timestamp;
			Message = alarmDo.Message;
			Recordings = alarmDo.Recordings.Clone() as RecordingsList;
			Title = alarmDo.Title;
			return true;
		}
	}
}
