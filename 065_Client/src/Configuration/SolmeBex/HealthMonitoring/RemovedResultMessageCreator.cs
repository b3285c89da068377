/*
 * Builds the user-facing text for a system removal result. When the whole system was removed it
 * returns the success text. Otherwise it collects one entry for each item that was not removed and
 * fills the failure text's placeholder with them: all entries but the last are joined by commas,
 * and a localized "and" comes before the last one.
 */
using WindowsClientApi.Services.NorraRia;
namespace Client.Configuration.SolmeBex.HealthMonitoring
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using CA.Core.ApplicationSettings;
    using Client.Properties;
    using WindowsClientApi.Services.TelvonexConnect;

    internal class RemovedResultMessageCreator
    {
        private readonly IProductInformation productInformation;

        public RemovedResultMessageCreator(
            IProductInformation productInformation)
        {
            this.productInformation = productInformation;
        }

        public string Create(SystemRemovedResultDto result)
        {
            if (result.SystemRemoved)
            {
                return Resources.HealthMonitoring_SystemRemovedSuccessfully;
            }

            var parts = new List<string>();

            // If the device list could not be read, one generic entry covers all devices, and the
            // count comparison below is skipped.
            if (!result.SucceededToGetDevices)
            {
                parts.Add(Resources.HealthMonitoring_SystemRemoveFailed_AllDevices);
            }
            else if (result.DevicesBeforeRemoval != result.DevicesRemoved)
            {
                // The first argument is the number of devices left. For example, 10 before removal
                // and 7 removed gives "3 of 10".
                parts.Add(string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.HealthMonitoring_SystemRemoveFailed_Devices,
                    result.DevicesBeforeRemoval - result.DevicesRemoved,
                    result.DevicesBeforeRemoval));
            }

            if (!result.VmsRemoved)
            {
                // When this flag is false, the entry is the product name from the injected product
                // information.
                parts.Add(productInformation.ProductName);
            }

            if (!result.CommunicationAgentRemoved)
            {
                parts.Add("TELVONEX Connect Communication Agent");
            }

            if (!result.FolderRemoved)
            {
                parts.Add(Resources.HealthMonitoring_SystemRemoveFailed_Folder);
            }

            // With entries A, B and C this gives "A, B and C" using the localized word. A single
            // entry stands alone. With no entries, FirstOrDefault yields null, which string.Format
            // turns into an empty placeholder.
            var replacementPart = parts.Count > 1
                                      ? string.Join(", ", parts.Take(parts.Count - 1)) + " " +
                                        Resources.HealthMonitoring_SystemRemoveFailed_And + " " + parts.Last()
                                      : parts.FirstOrDefault();

            return string.Format(
                CultureInfo.CurrentCulture,
                Resources.HealthMonitoring_SystemRemoveFailed,
                replacementPart);
        }
    }
}
