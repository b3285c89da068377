/*
 * A concurrent observable collection of alarm log item view models, with a maximum alarm count and
 * a bulk insert that keeps items sorted.
 */
namespace Client.Application.Alarms.Private.UI
{
	using System.Collections.Generic;
	using Telvonex.UI.Mvvm.ConcurrentObservableCollection;

	public interface IAlarmCollection : IConcurrentObservableCollection<AlarmLogItemViewModel>
	{
	    int MaxAlarmCount { get; }

		void InsertSortedRange(IEnumerable<AlarmLogItemViewModel> items);
	}
}
