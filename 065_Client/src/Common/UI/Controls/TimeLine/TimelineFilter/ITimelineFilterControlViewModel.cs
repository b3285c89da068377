/*
 * Defines a filter control view model with a change command, a settable popup flag, and a method
 * that receives module filters as a read-only list.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Telvonex.Core;
using Client.Properties;

namespace Client.Common.UI.Controls.TimeLine.TimelineFilter
{
    public interface ITimelineFilterControlViewModel
    {
        ICommand ChangeCommand { get; }
        bool IsPopupOpen { get; set; }

        void SetModuleFilterTypes(IReadOnlyList<TimelineFilterViewModel> types);
    }
}
