/*
 * Exposes the rows of an IP assignment result to the list control, passing the clipboard service
 * on to the shared list base class; the row list is set once in the constructor.
 */
using System.Collections.Generic;
using Telvonex.UI.Mvvm;
using Client.Common;

namespace Client.Application.Tasks.Private.TaskResults.AssignIp
{
    public class AssignIpListControlViewModel : ListControlViewModelBase
    {
        public AssignIpListControlViewModel(IClipboardService clipboardService,
                                            IList<AssignIpItemViewModel> taskResultItems)
            :base(clipboardService)
        {
            TaskResultItems = taskResultItems;
        }

        public IList<AssignIpItemViewModel> TaskResultItems { get; private set; }
    }
}
