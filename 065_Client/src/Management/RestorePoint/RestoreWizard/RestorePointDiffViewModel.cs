/*
 * Represents one device's row in a restore-point comparison. At construction it copies the group's
 * description and timestamp and the device's identity and product type. The caller assigns the
 * comparison items, supported types, result code and time flag afterward through public setters.
 * Icon is recomputed on each read from the current StatusCodeDto and WrongTime, which map to an
 * icon status that the icon-path service resolves for the device's product type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Common.Network;
using Client.Common.UI.UIHelpers;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

namespace Client.Management.RestorePoint.RestoreWizard
{
    public class RestorePointDiffViewModel : ViewModelBase, IFilterable
    {
        private readonly IDeviceIconPath deviceIconPath;
        private readonly ProductType productType;

        public RestorePointDiffViewModel(RestorePointGroupViewModel restorePointGroupViewModel, RestorePointViewModel restorePointViewModel)
        {
            Description = restorePointGroupViewModel.Description;
            MacAddress = restorePointViewModel.Device.MacAddress;
            Address = restorePointViewModel.Device.Address;
            DeviceId = restorePointViewModel.Device.DeviceId;
            RestorePointId = restorePointViewModel.RestorePointId;
            LocalTimestamp = restorePointGroupViewModel.LocalTimestamp;
            productType = restorePointViewModel.Device.ProductType;
            // Resolved once per instance through the service locator; Icon uses it on every read.
            deviceIconPath = ServiceLocator.Get<IDeviceIconPath>();
        }

        public DateTime LocalTimestamp { get; private set; }
        public RestorePointIdDto RestorePointId { get; private set; }
        public IdDto DeviceId { get; private set; }
        public Address Address { get; private set; }
        public string MacAddress { get; private set; }
        public string Description { get; private set; }
        /// <summary>
        /// The constructor leaves this null; the caller fills it after construction.
        /// </summary>
        public IList<RestorePointItemViewModel> RestorePointItems { get; set; }
        public IList<RestorePointItemTypeDto> SupportedTypes { get; set; }
        public RestorePointDiffResultCodeDto StatusCodeDto { get; set; }
        public bool WrongTime { get; set; }

        public ImageSource Icon
        {
            get
            {
                DeviceIconStatus status;

                // WrongTime matters only for an Ok or restored result; any result code not listed throws, so
                // new codes must be added here.
                switch (StatusCodeDto)
                {
                    case RestorePointDiffResultCodeDto.Ok:
                    case RestorePointDiffResultCodeDto.SuccessfulRestore:
                        // Example: Ok with WrongTime true gives the WrongTime icon, and Ok with
                        // WrongTime false gives the Ok icon.
                        status = WrongTime
                            ? DeviceIconStatus.WrongTime
                            : DeviceIconStatus.Ok;
                        break;
                    case RestorePointDiffResultCodeDto.CommunicationError:
                    case RestorePointDiffResultCodeDto.InvalidCredentials:
                    case RestorePointDiffResultCodeDto.Error:
                    case RestorePointDiffResultCodeDto.DeviceCommunicationError:
                    case RestorePointDiffResultCodeDto.HttpError:
                    case RestorePointDiffResultCodeDto.InternalError:
                    case RestorePointDiffResultCodeDto.Unreachable:
                        // Every failure code listed shares the Disconnected icon, whatever
                        // WrongTime holds.
                        status = DeviceIconStatus.Disconnected;
                        break;
                    default:
                        throw Asserter.FailException("Unhandled StatusCode: "+ StatusCodeDto);
                }

                return deviceIconPath.GetIcon(productType, status);
            }
        }

        public object[] GetFilterableObjects()
        {
            // Filtering matches only on MAC address and address; description and timestamp are not
            // searched.
            return new object[] { MacAddress, Address };
        }
    }
}
