/*
 * Read-only row model for one device result of a job; address, MAC address and message are also
 * the values a filter searches, while the Result status is shown but not filtered.
 */
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common.Jobs;

namespace Client.Application.Jobs.Private.Results.DeviceResults
{
    public class DeviceResultModel : Notifier, IFilterable
    {
        private readonly DeviceResultDto result;

        public DeviceResultModel(DeviceResultDto result)
        {
            this.result = result;
        }

        public JobStatus Result
        {
            get { return result.Result; }
        }

        public string Address
        {
            get { return result.Address; }
        }

        public string MacAddress
        {
            get { return result.MacAddress; }
        }

        public string Message
        {
            get { return result.Message; }
        }

        public object[] GetFilterableObjects()
        {
            return new object[] { Address, MacAddress, Message };
        }
    }
}
