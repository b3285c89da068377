/*
 * Exposes the rows of a device task result to its list control; the clipboard service goes to the
 * shared base class, and the rows are set once here.
 */
using System.Collections.Generic;
using Telvonex.UI.Mvvm;

namespace Client.Application.Tasks.Private.TaskResults.DeviceList
{
    public class DeviceTaskListControlViewModel : ListControlViewModelBase
    {
        public DeviceTaskListControlViewModel(IList<DeviceItemViewModel> taskResultItems,
                                              Common.IClipboardService clipboardService)
            : base(clipboardService)
        {
            TaskResultItems = taskResultItems;
        }

        public IList<DeviceItemViewModel> TaskResultItems { get; private set; }
    }
}
