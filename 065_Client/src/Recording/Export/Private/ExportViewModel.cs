/*
 * Holds the queue of recordings waiting to be exported and drives the export dialog. Callers add
 * entries through Update and take them out through the two Remove overloads; each returns only the
 * entries it actually changed and stops early on cancellation. The Remove command deletes entries
 * picked in the view and clears their timeline selections. While the view is loaded, the user's
 * preferred-quality setting is pushed into every queued entry. On OK, the queue is copied, a
 * digital signature password may be asked for, and the export service runs under a progress
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Common.UI.Controls.TimeLine;
using Client.Recording.Settings;
using Common = Client.Common;
using Application = System.Windows.Application;
using DialogResult = System.Windows.Forms.DialogResult;
using Resources = Client.Properties.Resources;
using ResourcesExtension = Client.Properties.ResourcesExtension;

namespace Client.Recording.Export.Private
{
    internal class ExportViewModel : DialogViewModelBase, IExportViewModel
    {
        private readonly IExportService exportService;
        private readonly IViewService viewService;
        private readonly IProgressService progressService;

        public ExportViewModel(
            IExportService exportService,
            IViewService viewService,
            IProgressService progressService,
            IRecordingUserSettings recordingUserSettings)
        {
            this.exportService = exportService;
            this.viewService = viewService;
            this.progressService = progressService;
            RecordingUserSettings = recordingUserSettings;

            // The collection is typed as object, so CanRemove and Remove(object) filter it down to
            // ExportRecordingViewModel items.
            SelectedItems = new ObservableCollection<object>();
            Recordings = new ConcurrentObservableCollection<ExportRecordingViewModel>();

            BrowseCommand = new RelayCommand(Browse);
            // The command is enabled when its parameter is a recording, or when at least one
            // selected item is a recording.
            RemoveCommand = new RelayCommand(Remove, CanRemove);

            // Maps each offered quality option to its display text; only Highest and Lowest are
            // listed.
            PreferredQualitySetting =
                new Dictionary<PreferredQuality, string>
                {
                    { PreferredQuality.Highest, Resources.ExportViewModel_PreferredQuality_Highest },
                    { PreferredQuality.Lowest, Resources.ExportViewModel_PreferredQuality_Lowest },
                };
        }

        /// <summary>
        /// Assigned from outside the class. Remove(object) dereferences it without a null check, so
        /// it must be set before the remove command can run.
        /// </summary>
        public ITimelineViewModel TimelineViewModel { get; set; }

        public Dictionary<PreferredQuality, string> PreferredQualitySetting
        {
            get => Get<Dictionary<PreferredQuality, string>>();
            set => Set(value);
        }

        public IConcurrentObservableCollection<ExportRecordingViewModel> Recordings { get; }

        public ObservableCollection<object> SelectedItems { get; }

        public ICommand BrowseCommand { get; }

        public ICommand RemoveCommand { get; }

        public IRecordingUserSettings RecordingUserSettings { get; }

        /// <summary>
        /// Adds an entry only if it has both an event and a recording model, is not already queued,
        /// and its camera's privileges allow export. On cancellation the loop stops, and entries
        /// added up to that point stay queued and are returned.
        /// </summary>
        public IReadOnlyList<ExportRecordingViewModel> Update(IEnumerable<ExportRecordingViewModel> recordingModels, CancellationToken ct)
        {
            var updatedList = new List<ExportRecordingViewModel>();
            // The query is deferred, so the Contains check for each candidate runs after earlier
            // candidates were added. An entry that appears twice in the input is therefore queued
            // once.
            foreach (var model in from m in recordingModels.Where(IsEventAndRecordingModelExisting)
                                  where !Recordings.Contains(m)
                                  && !m.RecordingModel.Camera.UserPrivileges.IsExportPrevented
                                  select m)
            {
                if (ct.IsCancellationRequested)
                {
                    break;
                }

                Recordings.Add(model);
                updatedList.Add(model);
            }

            return updatedList;
        }

        /// <summary>
        /// Each input entry removes the queued entries that share its event type and camera. With
        /// forceExactPosition, start and end must also match exactly. Otherwise, a non-null pos
        /// must fall inside the entry, with both ends inclusive: for an entry from 10:00 to 10:05,
        /// pos 10:05 matches. A null pos removes every entry for that camera and event.
        /// </summary>
        public IReadOnlyList<ExportRecordingViewModel> Remove(
            IEnumerable<ExportRecordingViewModel> recordingModels,
            DateTime? pos,
            bool forceExactPosition,
            CancellationToken ct)
        {
            var removedList = new List<ExportRecordingViewModel>();
            foreach (var model in GetExportRecordingsToRemove(recordingModels, pos, forceExactPosition))
            {
                if (ct.IsCancellationRequested)
                {
                    break;
                }

                Recordings.Remove(model);
                removedList.Add(model);
            }

            return removedList;
        }

        /// <summary>
        /// Removes queued entries that share camera and event with any input entry and lie wholly
        /// inside [start, end]; a null bound is open on that side. For example, with 10:00 to
        /// 10:30, an entry from 10:05 to 10:20 is removed, while one from 09:55 to 10:20 stays.
        /// </summary>
        public IReadOnlyList<ExportRecordingViewModel> Remove(
            IEnumerable<ExportRecordingViewModel> recordingModels,
            DateTime? start,
            DateTime? end,
            CancellationToken ct)
        {
            var removedList = new List<ExportRecordingViewModel>();
            foreach (var model in Recordings.Where(
                delegate (ExportRecordingViewModel r)
                {
                    // A null input list matches nothing. IsSameCameraAndEvent also rejects entries
                    // that lack an event or recording model.
                    if (recordingModels?.Any(m => IsSameCameraAndEvent(r, m)) == true)
                    {
                        if (start != null && !(r.Start >= start.Value))
                        {
                            return false;
                        }

                        DateTime? e;
                        // The assignment to e only copies end. The result is true when there is no
                        // end bound or when the end is at or after r.End.
                        return end == null || (e = end) != null && e.Value >= r.End;
                    }

                    return false;
                }))
            {
                if (ct.IsCancellationRequested)
                {
                    break;
                }

                Recordings.Remove(model);
                removedList.Add(model);
            }

            return removedList;
        }

        public void Clear()
        {
            Recordings.Clear();
        }

        /// <summary>
        /// Entries may have been queued while the view was unloaded, so their notes and quality are
        /// refreshed before the settings subscription starts.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();
            foreach (var model in Recordings)
            {
                model.UpdateNotes();
                model.UpdateQuality(RecordingUserSettings.PreferredQuality);
            }

            // Paired with the unsubscribe in OnUnloaded, so the settings object stops calling into
            // this view model once the view is gone.
            RecordingUserSettings.PropertyChanged += OnPropertyChanged;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            RecordingUserSettings.PropertyChanged -= OnPropertyChanged;
        }

        protected override async Task<bool> OnOkAsync()
        {
            // Takes a snapshot, so the asynchronous export works on a fixed list even if
            // Recordings changes meanwhile.
            List<ExportRecordingViewModel> toExport = Recordings.ToList();
            if (!toExport.Any())
            {
                viewService.ShowMessageBox(this, Resources.ExportViewModel_NothingToExport, Resources.Export, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }

            // Stays null when signing is turned off, and is passed that way to the export service.
            string digitalSignature = null;
            if (RecordingUserSettings.AddDigitalSignature)
            {
                var dlg = new DigitalSignatureDialog
                {
                    Owner = View.FindOwner() ?? System.Windows.Application.Current.MainWindow,
                    UsePassword = RecordingUserSettings.UsePasswordForDigitalSignature
                };

                // Cancelling the password dialog returns false without exporting anything.
                if (dlg.ShowDialog() == true)
                {
                    // Stores the user's choice so the dialog opens with it next time.
                    RecordingUserSettings.UsePasswordForDigitalSignature = dlg.UsePassword;
                    digitalSignature = dlg.Password;
                }
                else
                {
                    Log.Info("User canceled export");
                    return false;
                }
            }

            // The lambda returns true only after ExportAsync completes, and that value becomes the
            // method's result. The message uses the plural form with the count when more than one
            // recording is exported.
            var result = await progressService.ShowProgressAsync(this, async (model, ct) =>
                {
                    model.Title = Resources.Export;
                    model.Message = toExport.Count > 1
                        ? ResourcesExtension.FormatUI(Resources.ExportViewModel_ExportingMultipleRecordingsMessage, toExport.Count)
                        : Resources.ExportViewModel_ExportingSingleRecordingMessage;

                    await exportService.ExportAsync(toExport, digitalSignature, ct);

                    return true;
                });

            return result;
        }

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change to PreferredQuality touches the queued entries; other settings changes
            // are ignored.
            if (e.PropertyName == "PreferredQuality")
            {
                foreach (var model in Recordings)
                {
                    model.UpdateQuality(RecordingUserSettings.PreferredQuality);
                }
            }
        }

        /// <summary>
        /// The dialog opens at the current export path. The setting changes only when the user
        /// confirms with OK and the chosen path is non-empty. The using block disposes the dialog.
        /// </summary>
        private void Browse()
        {
            var folderDlg = new FolderBrowserDialog
            {
                SelectedPath = RecordingUserSettings.ExportVideoPath,
                Description = Resources.ExportDialog_SelectFolder
            };

            using (folderDlg)
            {
                var result = folderDlg.ShowDialog();
                if (result != DialogResult.OK)
                {
                    return;
                }

                if (!string.IsNullOrEmpty(folderDlg.SelectedPath))
                {
                    RecordingUserSettings.ExportVideoPath = folderDlg.SelectedPath;
                }
            }
        }

        private void Remove(object o)
        {
            var model = o as ExportRecordingViewModel;
            // If anything is selected and the parameter is null or part of the selection, the
            // whole selection is removed after one confirmation. Otherwise only the clicked entry
            // is removed. For example, with A and B selected and unselected C clicked, only C
            // goes, under the single-item prompt.
            if (SelectedItems.Any() && (model == null || SelectedItems.Contains(model)))
            {
                if (viewService.ShowMessageBox(this, Resources.ExportViewModel_RemoveWarning_Many, Resources.Export, MessageBoxButton.YesNo, MessageBoxImage.Asterisk) != MessageBoxResult.Yes)
                {
                    return;
                }

                // ToList snapshots the selected recordings before removal starts, so the loop is
                // unaffected if the selection changes as items leave Recordings.
                foreach (var ms in SelectedItems.Where(i => i is ExportRecordingViewModel).Cast<ExportRecordingViewModel>().ToList())
                {
                    Recordings.Remove(ms);
                    // Clears the matching timeline selection so the timeline no longer marks a
                    // range that has left the queue.
                    TimelineViewModel.RemoveSelection(ms.RecordingModel.Camera, ms.EventModel.EventType, ms.Start, ms.End);
                }

                TimelineViewModel.InvalidateVisual();
            }
            else if (model != null)
            {
                if (viewService.ShowMessageBox(this, Resources.ExportViewModel_RemoveWarning, Resources.Export, MessageBoxButton.YesNo, MessageBoxImage.Asterisk) != MessageBoxResult.Yes)
                {
                    return;
                }

                Recordings.Remove(model);
                TimelineViewModel.RemoveSelection(model.RecordingModel.Camera, model.EventModel.EventType, model.Start, model.End);
                TimelineViewModel.InvalidateVisual();
            }
        }

        private bool CanRemove(object o)
        {
            return o is ExportRecordingViewModel || SelectedItems.Any(i => i is ExportRecordingViewModel);
        }

        /// <summary>
        /// Null input entries are skipped. Results are yielded lazily, and a queued entry matched
        /// by several input entries is yielded once for each.
        /// </summary>
        private IEnumerable<ExportRecordingViewModel> GetExportRecordingsToRemove(IEnumerable<ExportRecordingViewModel> recordingModels, DateTime? pos, bool forceExactPosition)
        {
            foreach (var model in recordingModels)
            {
                if (model == null)
                {
                    continue;
                }

                foreach (var recording in Recordings.Where(r =>
                {
                    return forceExactPosition
                           ? r?.EventModel?.EventType == model.EventModel?.EventType
                             && r?.EventModel?.Camera == model.EventModel?.Camera
                             && r?.Start == model.Start
                             && r.End == model.End
                           : model.EventModel?.EventType == r?.EventModel?.EventType
                             && r?.EventModel?.Camera == model.EventModel?.Camera
                             && (pos == null
                                 || pos != null && r != null && r.Start <= pos.Value && pos.Value <= r.End);
                }))
                {
                    yield return recording;
                }
            }
        }

        private static bool IsSameCameraAndEvent(ExportRecordingViewModel left, ExportRecordingViewModel right)
        {
            // Entries lacking an event or recording model never count as the same, even when both
            // sides lack them.
            if (!IsEventAndRecordingModelExisting(left) || !IsEventAndRecordingModelExisting(right))
            {
                return false;
            }

            return left.EventModel.EventType == right.EventModel.EventType
                   && left.EventModel.Camera == right.EventModel.Camera;
        }

        private static bool IsEventAndRecordingModelExisting(ExportRecordingViewModel model)
        {
            return model?.EventModel != null && model.RecordingModel != null;
        }
    }
}
