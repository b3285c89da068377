/*
 * Holds the file name of an alarm's procedure as a bindable dependency property, with a Clone
 * method that AlarmDO.UpdateObject uses to take an independent copy.
 */
#region

using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Client.Common;

#endregion

namespace Client.Application.Alarms
{
	public class AlarmProcedureDO : DbDo
	{
		public AlarmProcedureDO(int? id, int? version, ServerId serverId) : base(id, version, serverId)
		{
		}

		public string FileName
		{
			get { return (string)GetValue(FileNameProperty); }
			set { SetValue(FileNameProperty, value); }
		}

		public static readonly DependencyProperty FileNameProperty = DependencyProperty.Register("FileName", typeof(string), typeof(AlarmProcedureDO));

		public object Clone()
		{
			// The copy carries the same Id, Version and ServerId, so it refers to the same stored
			// record.
			return new AlarmProcedureDO(Id, Version, ServerId) { FileName = FileName };
		}
	}
}
