/*
 * Holds the display state for one device replacement result: the old and new device, the error
 * list, and the text and visibility chosen from the job outcome. All values are set once in the
 * constructor and have private setters.
 */
using System.Collections.Generic;
using System.Windows;
using Telvonex.UI.Mvvm;
using Client.Properties;
using WindowsClientApi.Common.LongRunning;

namespace Client.Application.Tasks.Private.TaskResults.Replace
{
    public class ReplaceDeviceControlViewModel : ViewModelBase
    {
        /// <summary>
        /// The error list reference is stored as given, not copied, and a null list is stored as
        /// null.
        /// </summary>
        public ReplaceDeviceControlViewModel(
            SimpleChildJobResult result,
            DetailedChildJobResult detailedResult,
            DeviceIdentificationViewModel oldDevice,
            DeviceIdentificationViewModel newDevice,
            IEnumerable<string> errorList)
        {
            this.Result = result;
            this.OldDevice = oldDevice;
            this.NewDevice = newDevice;
            this.ErrorList = errorList;

            // Depends only on the simple result, while the arrow and text below depend only on the
            // detailed result. So a replacement that ends with ReplaceDeviceWithReconnectionFailed
            // can show both the "replaced" arrow and the error list, if its simple result is not
            // Succeeded.
            ErrorListVisibility = result != SimpleChildJobResult.Succeeded
                ? Visibility.Visible
                : Visibility.Collapsed;

            // A plain success and these two reconnection results count as "device replaced" and
            // show the arrow image. Every other value shows the not-replaced text.
            if (detailedResult == DetailedChildJobResult.ReplaceDeviceFinishedSuccessfully ||
                detailedResult == DetailedChildJobResult.ReplaceDeviceWithReconnectionFailed ||
                detailedResult == DetailedChildJobResult.ReplaceDeviceWithReconnectionClosedDown)
            {
                this.ImageText = Resources.ReplaceDeviceControlViewModel_DeviceReplaced;
                this.ReplaceArrowImageVisibility = Visibility.Visible;
            }
            else
            {
                this.ImageText = Resources.ReplaceDeviceControlViewModel_DeviceNotReplaced;
                this.ReplaceArrowImageVisibility = Visibility.Collapsed;
            }
        }

        public SimpleChildJobResult Result { get; private set; }

        public DeviceIdentificationViewModel OldDevice { get; private set; }

        public DeviceIdentificationViewModel NewDevice { get; private set; }

        public IEnumerable<string> ErrorList { get; private set; }

        public Visibility ErrorListVisibility { get; private set; }

        public Visibility ReplaceArrowImageVisibility { get; private set; }

        /// <summary>
        /// Holds the replaced or not-replaced text picked in the constructor. It changes together
        /// with ReplaceArrowImageVisibility.
        /// </summary>
        public string ImageText { get; private set; }
    }
}
