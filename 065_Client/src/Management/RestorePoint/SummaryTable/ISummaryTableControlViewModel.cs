/*
 * Declares a summary table made of observable sections. Its Update takes restore point items and
 * the supported item types, and a flag marks the no-configuration state.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;



namespace Client.Management.RestorePoint.SummaryTable
{
    public interface ISummaryTableControlViewModel
    {
        ObservableCollection<ISummarySectionControlViewModel> Sections { get; }
        bool NoConfigurationVisible { get; }
        void Update(IEnumerable<RestorePointItemViewModel> restorePointItems, IEnumerable<RestorePointItemTypeDto> supportedTypes);
    }
}
