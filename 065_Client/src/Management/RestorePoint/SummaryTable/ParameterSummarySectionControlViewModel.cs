/*
 * Summary section view model that holds restore point items supplied by the caller. Title always
 * returns null, and IsIncludeInResetToDefault always returns false.
 */
using System.Diagnostics.CodeAnalysis;
using Telvonex.UI.Mvvm;
using System.Collections.Generic;

namespace Client.Management.RestorePoint.SummaryTable
{
    public class ParameterSummarySectionControlViewModel : ViewModelBase, ISummarySectionControlViewModel
    {
        /// <summary>
        /// An auto-property, so setting it raises no change notification.
        /// </summary>
        public IEnumerable<RestorePointItemViewModel> RestorePointItems { get; set; }

        public string Title
        {
            get { return null; }
        }

        public bool IsIncludeInResetToDefault
        {
            get { return false; }
        }
    }
}
