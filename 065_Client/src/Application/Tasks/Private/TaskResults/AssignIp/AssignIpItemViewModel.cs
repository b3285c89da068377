/*
 * Holds one row of an IP assignment result. The status, old and new address, MAC address and
 * description are fixed at construction. The status icon key and status text are worked out from
 * the stored result each time they are read, and GetFilterableObjects exposes the shown values for
 * filtering.
 */
using System;
using Client.Application.Tasks.Private.Converters;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common.LongRunning;

namespace Client.Application.Tasks.Private.TaskResults.AssignIp
{
    public class AssignIpItemViewModel : ViewModelBase, IFilterable
    {
        private readonly SimpleChildJobResult result;
        private readonly string address;
        private readonly string newAddress;
        private readonly string macAddress;
        private readonly string description;

        public AssignIpItemViewModel(SimpleChildJobResult result,
                                   string address,
                                   string newAddress,
                                   string macAddress,
                                   string description)
        {
            this.result = result;
            this.address = address;
            this.newAddress = newAddress;
            this.macAddress = macAddress;
            this.description = description;
        }

        public string ResultTemplateKey => ImageConverter.GetJobResultImage(result);

        public string Address => address;

        public string NewAddress => newAddress;

        public string MacAddress => macAddress;

        public string Description => description;

        public string StatusText => Converter.GetStatusText(result);

        /// <summary>
        /// Returns the computed text values, not the raw result, in the same order as the grid's
        /// registered columns, so filtering matches what the user sees.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            return new object[]
            {
                Address,
                NewAddress,
                MacAddress,
                Description,
                StatusText
            };
        }
    }
}
