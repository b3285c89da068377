using System.Diagnostics.CodeAnalysis;
using Telvonex.UI.Mvvm;
using Client.Application.Alarms.Private.UI;

namespace Client.Application.Alarms.Private.Process
{
    /// <summary>
    /// Interface for <see cref="AlarmProcedureDisplay"/>.
    /// </summary>
    public interface IAlarmProcedureDisplay
    {
        /// <summary>
        /// Shows the alarm procedure.
        /// </summary>
        /// <param name="owner">The owner of the procedure.</param>
        /// <param name="alarm">The alarm <see cref="AlarmLogItemViewModel"/>.</param>
        /// <param name="canAccessRecordings">A value indicating if recordings for the alarm can be accessed.</param>
        void ShowAlarmProcedure([NotNull] IViewModelBase owner, AlarmLogItemViewModel alarm, bool canAccessRecordings);
    }
}
