/*
 * Declares one titled summary-table section holding restore point items and a reset-to-default
 * inclusion flag.
 */
using System.Collections.Generic;



namespace Client.Management.RestorePoint.SummaryTable
{
    public interface ISummarySectionControlViewModel
    {
        IEnumerable<RestorePointItemViewModel> RestorePointItems { get; set; }
        string Title { get; }
        bool IsIncludeInResetToDefault { get; }
    }
}
