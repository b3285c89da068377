namespace Client.Application.Alarms.Private.UI
{
	using System.Collections.ObjectModel;
	using System.Windows.Input;
	using Telvonex.UI.Mvvm;

	/// <summary>
	/// Interface for AlarmLogControlViewModel.
	/// </summary>
	public interface IAlarmLogControlViewModel : IViewModelBase
	{
		/// <summary>
		/// The collection of AlarmViewModels that back the AlarmLogControl.
		/// </summary>
		IAlarmCollection AlarmViewModels { get; }

        /// <summary>
        /// The references to the selected alarm view models.
        /// </summary>
	    ObservableCollection<object> SelectedItems { get; }

        /// <summary>
        /// Initiate a flow for playing back the recordings from the selected alarms.
        /// </summary>
        ICommand PlayRecordingsCommand { get;  }
        
		/// <summary>
		/// Initiate a flow for acknowledging the selected alarms.
		/// </summary>
		ICommand AcknowledgeAlarmsCommand { get; }

		/// <summary>
		/// Initiate a flow for removing the selected alarms.
		/// </summary>
		ICommand RemoveAlarmsCommand { get; }

		/// <summary>
        /// Initiate a flow for executing the alarm procedure
        /// </summary>
		ICommand AlarmProcedureCommand { get; }

		/// <summary>
		/// Gets a value indicating whether the AlarmProcedure is supported.
		/// </summary>
        bool IsAlarmProcedureSupported { get; }

		/// <summary>
		/// Gets a value indicating whether AlarmRecording is supported.
		/// </summary>
		bool IsAlarmRecordingSupported { get; }
	}
}
