/*
 * Holds one row of a device task result. Status, address, MAC address and description are fixed at
 * construction, while the icon key and status text are computed from the stored result on each
 * read.
 */
using System;
using Client.Application.Tasks.Private.Converters;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common.LongRunning;

namespace Client.Application.Tasks.Private.TaskResults.DeviceList
{
    public class DeviceItemViewModel : ViewModelBase, IFilterable
    {
        private readonly SimpleChildJobResult result;
        private readonly string address;
        private readonly string macAddress;
        private readonly string description;

        public DeviceItemViewModel(SimpleChildJobResult result,
                                   string address,
                                   string macAddress,
                                   string description)
        {
            this.result = result;
            this.address = address;
            this.macAddress = macAddress;
            this.description = description;
        }

        public string ResultTemplateKey => ImageConverter.GetJobResultImage(result);

        public string Address => address;

        public string MacAddress => macAddress;

        public string Description => description;

        public string StatusText => Converter.GetStatusText(result);

        /// <summary>
        /// Offers the displayed text values for filtering, in the grid's column order, with the
        /// status given as its text rather than the raw result, so a search matches what the row
        /// shows.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            return new object[]
            {
                Address,
                MacAddress,
                Description,
                StatusText
            };
        }

    }
}
