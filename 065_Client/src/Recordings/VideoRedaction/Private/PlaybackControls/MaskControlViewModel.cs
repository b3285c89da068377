/*
 * Exposes the mask service's collection to the mask controls and keeps HasMasks in step with it
 * while the view is loaded.
 */
namespace Client.Recordings.VideoRedaction.Private.PlaybackControls
{
    using System.Collections.Specialized;
    using System.Linq;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
    using Client.Recordings.VideoRedaction.Private.Data;

    public class MaskControlViewModel : ViewModelBase
    {
        private readonly IMaskService maskService;

        public MaskControlViewModel(IMaskService maskService)
        {
            this.maskService = maskService;
        }

        public IConcurrentObservableCollection<MaskModel> Masks => maskService.Masks;

        public bool HasMasks
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Typed as object, so whatever item the view selects can be stored.
        /// </summary>
        public object SelectedMask
        {
            get { return Get<object>(); }
            set { Set(value); }
        }

        public override void OnLoaded()
        {
            // Subscribing only between OnLoaded and OnUnloaded stops the service's collection from
            // reaching this view model through the handler after unload; changes made while
            // unloaded are caught by the recount on the next load.
            this.Masks.CollectionChanged += OnMasksChanged;
            HasMasks = Masks.Any();
        }

        public override void OnUnloaded()
        {
            this.Masks.CollectionChanged -= OnMasksChanged;
        }

        /// <summary>
        /// HasMasks is recomputed on load and on every collection change.
        /// </summary>
        private void OnMasksChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            HasMasks = Masks.Any();
        }
    }
}
