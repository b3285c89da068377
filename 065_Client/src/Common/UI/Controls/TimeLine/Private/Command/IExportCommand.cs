namespace Client.Common.UI.Controls.TimeLine.Private.Command
{
    using Client.Common.Cameras.Data;
    using Client.Common.UI.Controls.TimeLine.Private.Page;
    using Client.Properties;
    using Client.Recording.Export;
    using Client.SmartSearch;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
    using Telvonex.UI.UIDispatcher;

    /// <summary>
    /// What callers use of <see cref="ExportCommand"/>.
    /// </summary>
    internal interface IExportCommand : System.Windows.Input.ICommand
    {
        IConcurrentObservableCollection<ExportRecordingViewModel> Recordings { get; }

        TimelineViewModel TimeLineViewModel { get; set; }

        void AddToExportList(object parameter = null);

        void RemoveFromExportList(object parameter = null);

        void ClearExportList();

        bool CanClearExportList();

        bool CanAddToExportList(object parameter);

        bool CanRemoveFromExportList(object parameter);
    }
}
