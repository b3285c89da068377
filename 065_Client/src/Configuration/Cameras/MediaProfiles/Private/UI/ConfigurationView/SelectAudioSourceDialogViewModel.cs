/*
 * Holds the state of a dialog that chooses one audio source from one of two lists and, when a
 * target tree is supplied, a set of tree targets. IsAudioManagerSelected switches which list
 * AudioSources shows and whether tree mode applies. The constructor sets that flag from the
 * current selection and any pre-selected target ids. SelectedTargets is filled by the view and by
 * PreselectTargets, widened to descendants by CascadeChildSelection, and cut back to the highest
 * selected nodes in OnOk.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI.ConfigurationView
{
    class SelectAudioSourceDialogViewModel : DialogViewModelBase
    {
        public string Title { get; }
        public string SubTitle { get; }
        public string Description { get; }
        public string AudioInputOutput { get; }

        private readonly IEnumerable<AudioSourceViewModel> acsAudioSources;
        private readonly IEnumerable<AudioSourceViewModel> audioManagerAudioSources;

        public IEnumerable<AudioSourceViewModel> AudioSources
        {
            get { return Get<IEnumerable<AudioSourceViewModel>>(); }
            private set { Set(value); }
        }
        public bool HasAudioManagerDevices { get; set; }
        public bool ShowAudioInputColumn { get; }

        // Tree view mode
        public IReadOnlyList<AudioManagerTargetTreeItemViewModel> AudioManagerTargetTreeItems { get; }
        /// <summary>
        /// This is true only in audio manager mode with a non-null, non-empty tree. It has no store
        /// of its own, so the IsAudioManagerSelected setter raises its change notice.
        /// </summary>
        public bool IsTreeViewMode => IsAudioManagerSelected && AudioManagerTargetTreeItems != null && AudioManagerTargetTreeItems.Count > 0;
        public ObservableCollection<AudioManagerTargetTreeItemViewModel> SelectedTargets { get; }

        public bool IsAudioManagerSelected
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                // Every toggle swaps the shown list. SelectedAudioSource is left as it is, so it
                // may name an entry absent from the new list.
                AudioSources = value ? audioManagerAudioSources : acsAudioSources;
                OnPropertyChanged(nameof(IsTreeViewMode));
            }
        }

        public AudioSourceViewModel SelectedAudioSource
        {
            get { return Get<AudioSourceViewModel>(); }
            set { Set(value); }
        }


        public SelectAudioSourceDialogViewModel(string title, string subTitle, string description, string audioInputOutput, IEnumerable<AudioSourceViewModel> acsAudioSources, IEnumerable<AudioSourceViewModel> audioManagerAudioSources, bool hasAudioManagerDevices, AudioSourceViewModel currentSelection, bool showAudioInputColumn = false, IReadOnlyList<AudioManagerTargetTreeItemViewModel> audioManagerTargetTreeItems = null, IReadOnlyList<int> preSelectedTargetIds = null)
        {
            this.acsAudioSources = acsAudioSources;
            this.audioManagerAudioSources = audioManagerAudioSources;

            Title = title;
            SubTitle = subTitle;
            Description = description;
            AudioInputOutput = audioInputOutput;
            HasAudioManagerDevices = hasAudioManagerDevices;
            ShowAudioInputColumn = showAudioInputColumn;
            AudioManagerTargetTreeItems = audioManagerTargetTreeItems;
            SelectedTargets = new ObservableCollection<AudioManagerTargetTreeItemViewModel>();

            // Audio manager mode starts when the current source is real and found in the audio
            // manager list, or when pre-selected ids exist and the tree is non-empty. The
            // null-conditional Count makes a null tree count as empty.
            bool isRealSource = IsRealAudioSource(currentSelection) &&
                                FindMatchingAudioSource(audioManagerAudioSources, currentSelection) != null;
            bool hasPreSelectedTargets = preSelectedTargetIds != null &&
                                         preSelectedTargetIds.Count > 0 &&
                                         audioManagerTargetTreeItems?.Count > 0;

            IsAudioManagerSelected = isRealSource || hasPreSelectedTargets;
            AudioSources = IsAudioManagerSelected ? audioManagerAudioSources : acsAudioSources;

            // This uses the list's own instance that matches the current selection, and otherwise
            // keeps the passed object, which may be null.
            SelectedAudioSource = FindMatchingAudioSource(AudioSources, currentSelection) ?? currentSelection;

            if (hasPreSelectedTargets)
            {
                PreselectTargets(audioManagerTargetTreeItems, preSelectedTargetIds);
                CascadeChildSelection();
            }
        }

        /// <summary>
        /// Expands selection to include all children of each selected target.
        /// Call this when a target is added so all its sub-targets are also selected.
        /// </summary>
        public void CascadeChildSelection()
        {
            // The set is seeded with the current targets. HashSet.Add returns false for an item
            // already held, so the Where filter drops existing targets and descendants reached
            // through two selected ancestors.
            var existingIds = new HashSet<AudioManagerTargetTreeItemViewModel>(SelectedTargets);
            // ToList finishes the query before any Add, because adding to SelectedTargets while
            // SelectMany still enumerates it would throw. For example, with targets {A}, where A
            // has children B and C and C has child D, toAdd is C, D, B.
            var toAdd = SelectedTargets
                .SelectMany(t => GetDescendants(t))
                .Where(existingIds.Add)
                .ToList();
            foreach (var child in toAdd)
                SelectedTargets.Add(child);
        }

        protected override bool OnOk()
        {
            if (!IsTreeViewMode)
                return true;

            // Only the highest-level targets in the hierarchy should be saved
            // (i.e. when a parent is selected, do not also include its selected children).
            var selectedIds = new HashSet<int>(SelectedTargets.Select(t => t.Id));
            // For example, with A, its child B and an unrelated E selected, the walk yields A and
            // E, so B is dropped. Targets not found in AudioManagerTargetTreeItems are dropped
            // too.
            var topLevelTargets = GetTopLevelSelectedTargets(AudioManagerTargetTreeItems, selectedIds).ToList();

            SelectedTargets.Clear();
            foreach (var target in topLevelTargets)
                SelectedTargets.Add(target);

            return true;
        }

        private static IEnumerable<AudioManagerTargetTreeItemViewModel> GetTopLevelSelectedTargets(
            IEnumerable<AudioManagerTargetTreeItemViewModel> items,
            HashSet<int> selectedIds,
            bool ancestorIsSelected = false)
        {
            foreach (var item in items)
            {
                bool isSelected = selectedIds.Contains(item.Id);

                // A selected item is yielded and its subtree is not visited, so none of its
                // selected descendants follow it. Only unselected items are descended into.
                if (isSelected)
                {
                    if (!ancestorIsSelected)
                        yield return item;
                }
                else
                {
                    foreach (var child in GetTopLevelSelectedTargets(item.Children, selectedIds, false))
                        yield return child;
                }
            }
        }

        private static IEnumerable<AudioManagerTargetTreeItemViewModel> GetDescendants(AudioManagerTargetTreeItemViewModel item)
        {
            // The walk is depth-first with an explicit stack and starts from the children, so the
            // item itself is never yielded. The last child pushed is popped first.
            var stack = new Stack<AudioManagerTargetTreeItemViewModel>(item.Children);
            while (stack.Count > 0)
            {
                var current = stack.Pop();
                yield return current;
                foreach (var child in current.Children)
                    stack.Push(child);
            }
        }

        private static bool IsRealAudioSource(AudioSourceViewModel source)
        {
            // Null and the ids -2, -1 and -3 count as not real.
            return source != null
                && source.Id != -2
                && source.Id != -1
                && source.Id != -3;
        }

        /// <summary>
        /// Finds the matching audio source using the most precise strategy available.
        /// For internal speakers, prioritizes matching InternalSpeakerDevice.SpeakerInternalDeviceId
        /// over matching just DeviceId, since multiple internal speakers may share the same parent device.
        /// </summary>
        private static AudioSourceViewModel FindMatchingAudioSource(IEnumerable<AudioSourceViewModel> audioSources, AudioSourceViewModel target)
        {
            if (target == null)
                return null;

            // audioSources must not be null, because ToList on null throws ArgumentNullException.
            var sourcesList = audioSources.ToList();
            var deviceMatches = sourcesList.Count(s => s.DeviceId == target.DeviceId);

            // When at most one source has the target's DeviceId, the Equals lookup below is used
            // directly.
            if (deviceMatches > 1)
            {
                // Speaker ids compare through null-conditionals, so two sources with no
                // InternalSpeakerDevice match each other. For example, of two sources on DeviceId
                // 5 that differ only in speaker id, the one with the target's speaker id wins; if
                // neither has it, the Equals lookup runs.
                var exactMatch = sourcesList.FirstOrDefault(s =>
                    s.DeviceId == target.DeviceId &&
                    s.AudioSource == target.AudioSource &&
                    s.InternalSpeakerDevice?.SpeakerInternalDeviceId == target.InternalSpeakerDevice?.SpeakerInternalDeviceId);

                if (exactMatch != null)
                    return exactMatch;
            }

            return sourcesList.FirstOrDefault(s => s.Equals(target));
        }

        private void PreselectTargets(IReadOnlyList<AudioManagerTargetTreeItemViewModel> treeItems, IReadOnlyList<int> targetIds)
        {
            foreach (var item in treeItems)
            {
                // Ids match at any depth, and each match is appended to SelectedTargets in
                // pre-order.
                if (targetIds.Contains(item.Id))
                {
                    item.IsSelected = true;
                    SelectedTargets.Add(item);
                }

                if (item.Children.Count > 0)
                {
                    // Children are handled before the parent's check, so expansion climbs upward.
                    // For R > M > L with L pre-selected, M expands because L is selected, and R
                    // expands because M is expanded.
                    PreselectTargets(item.Children.ToList(), targetIds);
                    if (item.Children.Any(c => c.IsSelected || c.IsExpanded))
                        item.IsExpanded = true;
                }
            }
        }
    }
}
