/*
 * Backs the export dialog: it holds the list of recordings chosen for export, keeps their quality
 * in step with the user setting, and hands the list to the export service when the user confirms.
 * Update and the two Remove overloads are called from outside to add or drop recordings; each
 * returns what it actually changed and stops early on cancellation. OnLoaded and OnUnloaded pair
 * the subscription to setting changes. The remove command works on the dialog's selection or on a
 * single item, and it also clears the matching selection on TimelineViewModel, which must be set
 * before that command runs.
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
using Client.Properties;
using Client.Views.Navigation.Playback.Settings;
using CA.Core.Properties;
using Client.Recording.Export;

namespace Client.Views.Navigation.Playback.Export.Private
{
    internal class ExportViewModel : DialogViewModelBase, IExportViewModel
    {
        private readonly IExportService exportService;
        private readonly IViewService viewService;
        private readonly IProgressService progressService;

        public ExportViewModel(IExportService exportService, IViewService viewService, IProgressService progressService, IRecordingUserSettings recordingUserSettings)
        {
            this.exportService = exportService;
            this.viewService = viewService;
            this.progressService = progressService;
            RecordingUserSettings = recordingUserSettings;

            SelectedItems = new ObservableCollection<object>();
            Recordings = new ConcurrentObservableCollection<ExportRecordingViewModel>();
            BrowseCommand = new RelayCommand(Browse);
            RemoveCommand = new RelayCommand(Remove, CanRemove);

            // Maps each quality choice to its display text; only Highest and Lowest are offered.
            PreferredQualitySetting = new Dictionary<PreferredQuality, string>
            {
                { PreferredQuality.Highest, Resources.ExportViewModel_PreferredQuality_Highest },
                { PreferredQuality.Lowest, Resources.ExportViewModel_PreferredQuality_Lowest },
            };
        }
        
        public ITimelineViewModel TimelineViewModel { get; set; }
        
        public Dictionary<PreferredQuality, string> PreferredQualitySetting
        {
            get { return Get<Dictionary<PreferredQuality, string>>();  }
            set { Set(value); }
        }

        public IConcurrentObservableCollection<ExportRecordingViewModel> Recordings { get; }
        public ObservableCollection<object> SelectedItems { get; }
        public ICommand BrowseCommand { get; }
        public ICommand RemoveCommand { get; }
        public IRecordingUserSettings RecordingUserSettings { get; }

        public IReadOnlyList<ExportRecordingViewModel> Update(IEnumerable<ExportRecordingViewModel> recordingModels, CancellationToken ct)
        {
            var added = new List<ExportRecordingViewModel>();

            // Skips recordings with a missing event or recording model, ones already in the list,
            // and ones whose camera's privileges prevent export. The query is lazy, so each check
            // runs only as the loop below reaches that item.
            var modelsNotExisting = recordingModels
                .Where(IsEventAndRecordingModelExisting)
                .Where(m => !Recordings.Contains(m))
                .Where(m => !m.RecordingModel.Camera.UserPrivileges.IsExportPrevented);
            
            foreach (var exportRecording in modelsNotExisting)
            {
                // On cancellation the loop stops and returns only the recordings added so far,
                // which stay in Recordings.
                if (ct.IsCancellationRequested)
                {
                    break;
                }

                Recordings.Add(exportRecording);
                added.Add(exportRecording);
            }
            return added;
        }
        
        public IReadOnlyList<ExportRecordingViewModel> Remove(IEnumerable<ExportRecordingViewModel> recordingModels, DateTime? pos, bool forceExactPosition, CancellationToken ct)
        {
            var removed = new List<ExportRecordingViewModel>();

            // Matching is delegated to GetExportRecordingsToRemove; forceExactPosition chooses
            // exact start and end matching over matching by the position pos.
            foreach (var model in GetExportRecordingsToRemove(recordingModels, pos, forceExactPosition))
            {
                if (ct.IsCancellationRequested)
                {
                    break;
                }

                Recordings.Remove(model);
                removed.Add(model);            
            }

            return removed;
        }

        public IReadOnlyList<ExportRecordingViewModel> Remove(IEnumerable<ExportRecordingViewModel> recordingModels, DateTime? start, DateTime? end, CancellationToken ct)
        {
            var removed = new List<ExportRecordingViewModel>();

            // A recording is removed when it shares camera and event type with any given model and
            // lies wholly inside the range. A null start or end leaves that side open, and a null
            // recordingModels removes nothing. With start 10:00 and end 11:00, a 10:15–10:45
            // recording is removed but a 09:50–10:30 one stays.
            var models = Recordings
                .Where(r =>
                    (recordingModels?.Any(m => IsSameCameraAndEvent(r, m)) ?? false) && (start == null || r.Start >= start) && ((end == null || end >= r.End))
                );

            foreach (var model in models)
            {
                if (ct.IsCancellationRequested)
                {
                    break;
                }

                Recordings.Remove(model);
                removed.Add(model);
            }

            return removed;
        }

        public void Clear()
        {
            Recordings.Clear();
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            // Setting changes are only followed while the dialog is loaded, so each recording's
            // notes and quality are brought up to date here before subscribing.
            foreach (var recording in Recordings)
            {
                recording.UpdateNotes();
                recording.UpdateQuality(RecordingUserSettings.PreferredQuality);
            }
            RecordingUserSettings.PropertyChanged += OnPropertyChanged;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            // Removing the handler here matches the subscription in OnLoaded, so repeated load and
            // unload cycles do not stack handlers.
            RecordingUserSettings.PropertyChanged -= OnPropertyChanged;
        }

        protected override async Task<bool> OnOkAsync()
        {
            // The list is copied so the export works on a fixed snapshot even if Recordings
            // changes afterwards.
            var toExport = Recordings.ToList();
            if (!toExport.Any())
            {
                // An empty list shows a notice and returns false, and no export starts.
                viewService.ShowMessageBox(this, Resources.ExportViewModel_NothingToExport, Resources.Export, MessageBoxButton.OK, MessageBoxImage.Information);

                return false;
            }

            string digitalSignature = null;

            if (RecordingUserSettings.AddDigitalSignature)
            {
                var digitalSignatureDlg = new DigitalSignatureDialog
                {
                    Owner = View.FindOwner() ?? System.Windows.Application.Current.MainWindow,
                    UsePassword = RecordingUserSettings.UsePasswordForDigitalSignature
                };

                // Anything other than an explicit true, including closing the dialog, cancels the
                // export. On confirm, the password becomes the signature and the password choice
                // is saved back to the settings.
                if (digitalSignatureDlg.ShowDialog() == true)
                {
                    RecordingUserSettings.UsePasswordForDigitalSignature = digitalSignatureDlg.UsePassword;
                    digitalSignature = digitalSignatureDlg.Password;
                }
                else
                {
                    Log.Info("User canceled export");
                    return false;
                }
            }

            return await progressService.ShowProgressAsync(this, async (model, ct) =>
            {
                model.Title = Resources.Export;
                // For example, three recordings give the multiple-recordings message formatted
                // with 3, and one recording gives the single-recording message.
                model.Message = toExport.Count > 1 ?
                    Resources.ExportViewModel_ExportingMultipleRecordingsMessage.FormatUI(toExport.Count) :
                    Resources.ExportViewModel_ExportingSingleRecordingMessage;

                // With ExportService as the implementation, this completes once every server job
                // has started, not when the files are written.
                await exportService.ExportAsync(toExport, digitalSignature, ct);
                return true;
            });
        }

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change of PreferredQuality is acted on; other settings are ignored.
            if (e.PropertyName != nameof(RecordingUserSettings.PreferredQuality))
            {
                return;
            }

            foreach (var recording in Recordings)
            {
                recording.UpdateQuality(RecordingUserSettings.PreferredQuality);
            }
        }

        private void Browse()
        {
            using (var dialog = new FolderBrowserDialog
            {
                SelectedPath = RecordingUserSettings.ExportVideoPath,
                Description = Resources.ExportDialog_SelectFolder
            })
            {
                // The stored path changes only when the user confirms with OK and a non-empty
                // folder is chosen.
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                if (!string.IsNullOrEmpty(dialog.SelectedPath))
                {
                    RecordingUserSettings.ExportVideoPath = dialog.SelectedPath;
                }
            }
        }

        private void Remove(object o)
        {
            var model = o as ExportRecordingViewModel;
            // When there is a selection and the command carries no recording or one inside that
            // selection, the whole selection is removed. Otherwise only the given recording is
            // removed, and nothing happens if the parameter is not a recording. Both paths ask for
            // confirmation first.
            if (SelectedItems.Any() && (model == null || SelectedItems.Contains(model)))
            {
                if (viewService.ShowMessageBox(this, Resources.ExportViewModel_RemoveWarning_Many, Resources.Export, MessageBoxButton.YesNo, MessageBoxImage.Information) != MessageBoxResult.Yes)
                {
                    return;
                }

                // The selected recordings are copied with ToList before removal. Each removal also
                // clears the selection on the timeline that matches its camera, event type and
                // time range, and the timeline is redrawn once after the loop.
                foreach (var recording in SelectedItems.Where(i => i is ExportRecordingViewModel).Cast<ExportRecordingViewModel>().ToList())
                {
                    Recordings.Remove(recording);
                    TimelineViewModel.RemoveSelection(recording.RecordingModel.Camera, recording.EventModel.EventType, recording.Start, recording.End);
                }
                TimelineViewModel.InvalidateVisual();
            }
            else
            {
                if (model != null)
                {
                    if (viewService.ShowMessageBox(this, Resources.ExportViewModel_RemoveWarning, Resources.Export, MessageBoxButton.YesNo, MessageBoxImage.Information) != MessageBoxResult.Yes)
                    {
                        return;
                    }

                    Recordings.Remove(model);
                    TimelineViewModel.RemoveSelection(model.RecordingModel.Camera, model.EventModel.EventType, model.Start, model.End);
                    TimelineViewModel.InvalidateVisual();
                }
            }
        }

        private bool CanRemove(object o)
        {
            // Enabled for a recording parameter, or when the selection holds at least one
            // recording.
            return o is ExportRecordingViewModel || SelectedItems.Any(i => i is ExportRecordingViewModel);
        }

        private IEnumerable<ExportRecordingViewModel> GetExportRecordingsToRemove(IEnumerable<ExportRecordingViewModel> recordingModels, DateTime? pos, bool forceExactPosition)
        {
            foreach (var model in recordingModels)
            {
                // Null entries in the input are skipped.
                if (model == null)
                {
                    continue;
                }

                // Exact mode needs equal event type, camera, start and end. Otherwise a recording
                // matches on event type and camera when pos falls within its start and end, both
                // ends inclusive, and a null pos matches nothing. For example, pos 10:30 matches a
                // 10:00–11:00 recording from the same camera and event.
                var exportRecordings = forceExactPosition
                    ? Recordings.Where(r =>
                        r?.EventModel?.EventType == model.EventModel?.EventType
                        && r?.EventModel?.Camera == model.EventModel?.Camera
                        && r?.Start == model.Start
                        && r.End == model.End)
                    : Recordings.Where(r =>
                        model.EventModel?.EventType == r?.EventModel?.EventType
                        && r?.EventModel?.Camera == model.EventModel?.Camera
                        && (pos != null && (r != null && (r.Start <= pos && pos <= r.End))));

                foreach (var exportRecording in exportRecordings)
                {
                    yield return exportRecording;
                }
            }
        }

        private static bool IsSameCameraAndEvent(ExportRecordingViewModel left, ExportRecordingViewModel right)
        {
            // Either side lacking an event or recording model counts as a mismatch.
            if (!IsEventAndRecordingModelExisting(left) || !IsEventAndRecordingModelExisting(right))
            {
                return false;
            }

            return left.EventModel.EventType == right.EventModel.EventType && left.EventModel.Camera == right.EventModel.Camera;
        }

        private static bool IsEventAndRecordingModelExisting(ExportRecordingViewModel model)
        {
            return model?.EventModel != null && model.RecordingModel != null;
        }
    }
}
