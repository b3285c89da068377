/*
 * Turns a finished server job into the view model for its result list. Provide reads the root
 * result's child job results and picks one of three row shapes by job type. It then builds one row
 * view model per child and hands the materialized list to the matching injected factory delegate,
 * which returns the list view model. Device-style rows show address and MAC, IP assignment rows
 * also show the new address, and generic rows show an id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Application.Tasks.Private.Converters;
using Client.Application.Tasks.Private.TaskResults.DeviceList;
using Client.Application.Tasks.Private.TaskResults.AssignIp;
using Client.Application.Tasks.Private.TaskResults.Generic;
using WindowsClientApi.Common.LongRunning;

namespace Client.Application.Tasks.Private.TaskList
{
    public class TaskResultListControlViewModelProvider : ITaskResultListControlViewModelProvider
    {
        /// <summary>
        /// Factory delegates that wrap a finished list of rows in its list view model; each is
        /// called once per Provide call that reaches its branch.
        /// </summary>
        readonly Func<IList<DeviceItemViewModel>, DeviceTaskListControlViewModel> deviceTaskResultProvider;
        readonly Func<IList<AssignIpItemViewModel>, AssignIpListControlViewModel> assignIpTaskResultProvider;
        readonly Func<IList<GenericItemViewModel>, GenericListControlViewModel> genericTaskResultProvider;

        public TaskResultListControlViewModelProvider(
            Func<IList<DeviceItemViewModel>, DeviceTaskListControlViewModel> deviceTaskResultProvider,
            Func<IList<AssignIpItemViewModel>, AssignIpListControlViewModel> assignIpTaskResultProvider,
            Func<IList<GenericItemViewModel>, GenericListControlViewModel> genericTaskResultProvider)
        {
            this.deviceTaskResultProvider = deviceTaskResultProvider;
            this.assignIpTaskResultProvider = assignIpTaskResultProvider;
            this.genericTaskResultProvider = genericTaskResultProvider;
        }

        public ViewModelBase Provide(ServerJobDto serverJobDto)
        {
            Parameter.RequiresNotNull(serverJobDto);

            // Explicit cast: a result of another type throws InvalidCastException, while a null
            // result stays null.
            var result = (RootJobResultDto)serverJobDto.Result;

            // An empty child list is only logged, not rejected; it still produces a list view
            // model with no rows.
            if (result?.ChildJobResults == null || result.ChildJobResults.Count == 0)
                Log.Error("No child jobs in result: {0}", serverJobDto);

            switch (serverJobDto.JobType)
            {
                case KnownJobType.Unknown: //backward compatibility for DiscoverByRange
                // Each of these job types yields rows that show an address and a MAC address.
                case KnownJobType.SearchByRange:
                case KnownJobType.AssignIpsByMacAddresses:
                case KnownJobType.FactoryDefaultByTemporaryIp:
                case KnownJobType.FactoryDefaultByMacAddresses:
                case KnownJobType.IdentifyByIpAddresses:
                case KnownJobType.AssignIpsByExternalConfiguration:
                case KnownJobType.ValidateServiceCodes:
                case KnownJobType.ManageDevices:
                case KnownJobType.UpgradeFirmware:
                case KnownJobType.SetInitialPassword:
                case KnownJobType.AdHocDeviceCommand:
                case KnownJobType.RenewDeviceCertificates:
                case KnownJobType.ConfigureSecureEntry:
                case KnownJobType.FactoryDefaultWithRebootRetry:
                case KnownJobType.SetSecurityLevel:
                case KnownJobType.ConfigureDevices:
                    return CreateDeviceTaskResultListControlViewModel(result.ChildJobResults);

                // Only AssignIps uses the row with a new address beside the old one.
                case KnownJobType.AssignIps:
                    return CreateAssignIpResultListControlViewModel(result.ChildJobResults);

                // These rows carry only the child's Id parameter, its status and its text.
                case KnownJobType.EnrolApplication:
                case KnownJobType.ApplicationAction:
                case KnownJobType.UpdateApplicationStatus:
                case KnownJobType.CreateAndApplyCertificatesFromRemoteCa:
                    return CreateGenericTaskResultListControlViewModel(result.ChildJobResults);

                // Any job type not listed fails through Asserter.FailException, whose result is
                // thrown here, so a new KnownJobType needs a case above before it can be shown.
                default:
                    throw Asserter.FailException("Unknown job type: {0}",
                                                 serverJobDto.JobType);
            }

        }

        private GenericListControlViewModel CreateGenericTaskResultListControlViewModel(
                IEnumerable<ChildJobResultDto> childJobs)
        {
            // ToList materializes the rows once, so the factory receives an IList in the same
            // order as the child results.
            var taskResultsItems = childJobs.Select(taskResult => CreateGenericTaskResultItemViewModel(taskResult))
                    .ToList();

            return genericTaskResultProvider(taskResultsItems);
        }

        private DeviceTaskListControlViewModel CreateDeviceTaskResultListControlViewModel(
            IEnumerable<ChildJobResultDto> childJobs)
        {
            var taskResultsItems = childJobs.Select(taskResult => CreateDeviceTaskResultItemViewModel(taskResult))
                    .ToList();

            return deviceTaskResultProvider(taskResultsItems);
        }
        private AssignIpListControlViewModel CreateAssignIpResultListControlViewModel(
            IEnumerable<ChildJobResultDto> childJobs)
        {
            var taskResultsItems = childJobs.Select(taskResult => CreateAssignIpTaskResultItemViewModel(taskResult))
                    .ToList();

            return assignIpTaskResultProvider(taskResultsItems);
        }

        /// <summary>
        /// The description text comes from JobResultDetails.ToText with the child's result and
        /// parameters; Address and MacAddress are read from the parameters by key.
        /// </summary>
        static DeviceItemViewModel CreateDeviceTaskResultItemViewModel(ChildJobResultDto taskResult)
        {
            var textResult = JobResultDetails.ToText(taskResult.Result, taskResult.Parameters);

            return new DeviceItemViewModel(taskResult.Status,
                taskResult.Parameters[ChildJobResultParameterType.Address],
                taskResult.Parameters[ChildJobResultParameterType.MacAddress],
                textResult);
        }

        /// <summary>
        /// Same as the device row, plus the NewAddress parameter, passed between the old address
        /// and the MAC to match the constructor's order.
        /// </summary>
        static AssignIpItemViewModel CreateAssignIpTaskResultItemViewModel(ChildJobResultDto taskResult)
        {
            var textResult = JobResultDetails.ToText(taskResult.Result, taskResult.Parameters);

            return new AssignIpItemViewModel(taskResult.Status,
                taskResult.Parameters[ChildJobResultParameterType.Address],
                taskResult.Parameters[ChildJobResultParameterType.NewAddress],
                taskResult.Parameters[ChildJobResultParameterType.MacAddress],
                textResult);
        }

        /// <summary>
        /// Besides status and text, the generic row reads only the Id parameter.
        /// </summary>
        static GenericItemViewModel CreateGenericTaskResultItemViewModel(ChildJobResultDto taskResult)
        {
            var textResult = JobResultDetails.ToText(taskResult.Result, taskResult.Parameters);

            return new GenericItemViewModel(taskResult.Status,
                taskResult.Parameters[ChildJobResultParameterType.Id],
                textResult);
        }
    }
}
