namespace Client.Recordings.ExternalData.Private
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm.ConcurrentCollection;
    using Client.Common.UI.Controls.MultiSelectComboBox;
    using Client.Recordings.ExternalData.Private.SearchOption;
    using Client.Recordings.ExternalData.Private.TimeSetting;
    using Client.Common.UI.UIHelpers;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// What callers use of <see cref="ExternalDataTabViewModel"/>.
    /// </summary>
    internal interface IExternalDataTabViewModel
    {
        IConcurrentObservableCollection<ITimeSetting> TimeSettings { get; }

        string Name { get; }

        string LimitedSearchResultTooltip { get; }

        ITimeSetting SelectedTimeSetting { get; set; }

        ExternalDataResultList SearchExternalDataResults { get; set; }

        ILiveExternalDataConcurrentObservableCollection LiveExternalDataResults { get; set; }

        ExternalDataResultModel SelectedResult { get; set; }

        bool IsFilterPopupShowing { get; set; }

        bool SearchOptionsChanged { get; set; }

        string SearchText { get; set; }

        IConcurrentObservableCollection<ExternalDataSourceTypeModel> DataSourceTypes { get; set; }

        ExternalDataSourceTypeModel SelectedSourceType { get; set; }

        string SourceName { get; set; }

        IList<IMultiSelectComboBoxItemModel> ExternalDataSources { get; set; }

        IConcurrentObservableCollection<SearchOptionViewModelBase> SearchOptions { get; set; }

        IList<IMultiSelectComboBoxItemModel> SelectedDataSources { get; set; }

        IConcurrentObservableCollection<ColumnDescriptor> SearchResultViewColumnsInCorrectOrder { get; set; }

        IConcurrentObservableCollection<ColumnDescriptor> LiveViewColumnsInCorrectOrder { get; set; }

        bool IsLiveModeEnabled { get; set; }

        Predicate<object> LiveFilter { get; set; }

        IAsyncCommand SearchAsyncCommand { get; }

        ICommand CancelCommand { get; }

        ICommand GoToCommand { get; }

        ICommand ExportCommand { get; }

        ICommand ImageLoadedCommand { get; }

        ICommand ImageUnloadedCommand { get; }

        ICommand SearchOptionsPopupKeyDownCommand { get; }

        string ResultCountString { get; }

        string LiveResultCountString { get; set; }

        bool IsSearching { get; }

        bool IsMoreThanTenColumns { get; }

        bool IsSearchLimitReached { get; }

        bool IsDynamicColumnsAdded { get; }

        bool IsExportDataReportExecuted { get; }

        void CancelAndClear();

        Task SearchAsync(ExternalDataConfiguration configuration);
    }
}
