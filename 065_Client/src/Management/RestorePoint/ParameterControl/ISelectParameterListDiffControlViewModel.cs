/*
 * Selection view model for restore point parameter differences. It holds the parameter list and
 * the selected items, plus selection text. Its commands check, copy to the clipboard, select
 * recommended items or clear the selection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Common.Extensions;
using WindowsClientApi;
using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

namespace Client.Management.RestorePoint.ParameterControl
{
    public interface ISelectParameterListDiffControlViewModel
    {
        IList<RestorePointItemViewModel> Parameters { get; set; }
        /// <summary>
        /// Read-only text that reflects the current selection.
        /// </summary>
        string SelectionText { get; }
        ICommand CheckSelectedParametersCommand { get; }
        ICommand CopySelectedParametersToClipboardCommand { get; }
        ObservableCollection<object> SelectedItems { get; }
        ICommand SelectRecommendedCommand { get; }
        ICommand ClearSelectionCommand { get; }

        /// <summary>
        /// Selects all items that should be recommended based on returned models.
        /// </summary>
        void SelectRecommended();
    }
}
