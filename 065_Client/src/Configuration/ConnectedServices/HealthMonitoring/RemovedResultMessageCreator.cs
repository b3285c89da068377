/*
 * Builds the user-facing message for a system-removal result. A full removal returns the success
 * text. Otherwise, each part that was not removed adds one phrase, in this order: devices, the
 * product name from the injected product information, the communication agent, then the folder.
 * The phrases are joined into a readable list and inserted into the failure format string.
 */
using WindowsClientApi.Services.NorraRia;
using CA.Core.ApplicationSettings;
using WindowsClientApi.Services.TelvonexConnect;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Client.Configuration.ConnectedServices.HealthMonitoring
{
    internal class RemovedResultMessageCreator
    {
        private readonly IProductInformation productInformation;

        public RemovedResultMessageCreator(IProductInformation productInformation)
        {
            this.productInformation = productInformation;
        }

        public string Create(SystemRemovedResultDto result)
        {
            if (result.SystemRemoved)
            {
                return Properties.Resources.HealthMonitoring_SystemRemovedSuccessfully;
            }

            var listOfErrorMessages = new List<string>();

            // If the device list could not be read, a phrase covering all devices is used instead
            // of a count of the devices left.
            if (!result.SucceededToGetDevices)
            {
                listOfErrorMessages.Add(Properties.Resources.HealthMonitoring_SystemRemoveFailed_AllDevices);
            }
            else if (result.DevicesBeforeRemoval != result.DevicesRemoved)
            {
                // For example, 5 devices before removal and 3 removed gives the arguments 2
                // (devices left) and 5.
                listOfErrorMessages.Add(string.Format(
                    CultureInfo.CurrentCulture,
                    Properties.Resources.HealthMonitoring_SystemRemoveFailed_Devices,
                    result.DevicesBeforeRemoval - result.DevicesRemoved,
                    result.DevicesBeforeRemoval));
            }

            if (!result.VmsRemoved)
            {
                listOfErrorMessages.Add(productInformation.ProductName);
            }

            if (!result.CommunicationAgentRemoved)
            {
                listOfErrorMessages.Add("TELVONEX Connect Communication Agent");
            }

            if (!result.FolderRemoved)
            {
                listOfErrorMessages.Add(Properties.Resources.HealthMonitoring_SystemRemoveFailed_Folder);
            }

            // For example, phrases A, B and C become "A, B and C", with the "and" word taken from
            // resources. A single phrase is used alone. If no phrase was added, the argument is
            // null, which string.Format renders as empty.
            var listOfErrorMessagesString = listOfErrorMessages.Count > 1
                ? string.Join(", ", listOfErrorMessages.Take(listOfErrorMessages.Count - 1)) + " " +
                 Properties.Resources.HealthMonitoring_SystemRemoveFailed_And + " " + listOfErrorMessages.Last()
                : listOfErrorMessages.FirstOrDefault();

            return string.Format(
                CultureInfo.CurrentCulture,
                Properties.Resources.HealthMonitoring_SystemRemoveFailed,
                listOfErrorMessagesString);
        }
    }
}
