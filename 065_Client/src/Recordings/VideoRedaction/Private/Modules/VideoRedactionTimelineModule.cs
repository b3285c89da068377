/*
 * Gives the timeline one filter type, key frames, by mapping KeyFrame.FilterKey to a localized
 * label. Menu items and icons start as empty collections, and Register and Unregister do nothing,
 * so the module hooks no handlers. TimelineViewModel is only stored for whoever sets it.
 */
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.UI;
using Client.Common.UI.Controls.TimeLine;
using Client.Recordings.SmartSearch;
using System.Collections.Generic;

namespace Client.Recordings.VideoRedaction.Private.Modules
{
    /// <summary>
    /// Module to handle the video redaction timeline
    /// </summary>
    internal class VideoRedactionTimelineModule : IVideoRedactionTimelineModule, ITimelineModule
    {
        /// <summary>
        /// <inheritdoc cref="ITimelineModule.MenuItems" />
        /// </summary>
        public IConcurrentObservableCollection<MenuItemViewModel> MenuItems { get; } = new ConcurrentObservableCollection<MenuItemViewModel>();

        /// <summary>
        /// <inheritdoc cref="ITimelineModule.Icons" />
        /// </summary>
        public IConcurrentObservableCollection<TimelineIcon> Icons { get; } = new ConcurrentObservableCollection<TimelineIcon>();

        public VideoRedactionTimelineModule()
        {
            // FilterTypes has no setter and is filled only here, so its single entry is the
            // key-frame filter key paired with its display text.
            this.FilterTypes = new Dictionary<string, string>{
                { KeyFrame.FilterKey, Properties.Resources.VideoRedactionTimelineModule_KeyFrame }
            };
        }

        public ITimelineViewModel TimelineViewModel { get; set; }

        public IDictionary<string, string> FilterTypes { get; }

        /// <summary>
        /// Both Register and Unregister are empty, so calling them in any order or more than once
        /// has no effect.
        /// </summary>
        public void Register()
        {
        }

        public void Unregister()
        {
        }
    }
}
