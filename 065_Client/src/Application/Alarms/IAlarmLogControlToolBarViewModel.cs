/*
 * Contract for the alarm log toolbar: four alarm commands and two Visibility values that show or
 * hide the recordings and alarm procedure parts.
 */
namespace Client.Application.Alarms
{
	using System.Windows;
	using System.Windows.Input;

	public interface IAlarmLogControlToolBarViewModel
	{
		#region Commands

        ICommand PlayRecordingsCommand { get; }

		ICommand AcknowledgeAlarmsCommand { get; }

		ICommand RemoveAlarmsCommand { get; }

		ICommand AlarmProcedureCommand { get; }

		#endregion

		Visibility RecordingsPermissionVisibility { get; }

		Visibility AlarmProcedureVisibility { get; }
	}
}
