/*
 * Container view frame that carries hotspot settings as plain auto-properties, so changing them
 * raises no notifications through Get/Set. The settings are the dynamic flag, min/max cell counts,
 * two countdowns, audio muting and two navigation flags. Its layout is meant as a single item
 * exposed through InitialLayoutItem. The settings travel three ways: CreateInstanceForClone passes
 * them to the constructor, DeepCopy copies them again, and UpdateObject copies them from another
 * model after the base merge.
 */
using Telvonex.ClientCommunication.Servers;
using Client.Common;
using Client.Themes.Svg;

namespace Client.Views.Data
{
    public class HotspotViewFrame : ContainerViewFrame
    {
        /// <summary>
        /// Leaves every setting at its default, false or null.
        /// </summary>
        public HotspotViewFrame() { }
        public HotspotViewFrame(int? id, int? version, ServerId serverId, bool isDynamicHotspot, int? minimumCellCount, int? maximumCellCount,
            int? countdownRemoveView, int? countdownVisibility, bool muteIncomingAudio, bool allowManualClickNavigation, bool allowHotkeyNavigation)
            : base(id, version, serverId)
        {
            IsDynamicHotspot = isDynamicHotspot;
            MinimumCellCount = minimumCellCount;
            MaximumCellCount = maximumCellCount;
            CountdownRemoveView = countdownRemoveView;
            CountdownVisibility = countdownVisibility;
            MuteIncomingAudio = muteIncomingAudio;
            AllowManualClickNavigation = allowManualClickNavigation;
            AllowHotkeyNavigation = allowHotkeyNavigation;
        }

        public bool IsDynamicHotspot { get; set; }

        /// <summary>
        /// Both counts are nullable and unchecked here; nothing enforces MinimumCellCount &lt;=
        /// MaximumCellCount.
        /// </summary>
        public int? MinimumCellCount { get; set; }
        public int? MaximumCellCount { get; set; }

        public int? CountdownRemoveView { get; set; }
        public int? CountdownVisibility { get; set; }
        public bool MuteIncomingAudio { get; set; }

        public bool AllowManualClickNavigation { get; set; }
        public bool AllowHotkeyNavigation { get; set; }

        public override string IconTemplateKey => IconKeys.HotspotIconTemplate;

        /// <summary>
        /// The getter returns the last item, or null when empty, and throws if that item is not a
        /// HotspotLayoutItem. The setter clears every existing item first. Assigning null therefore
        /// leaves the collection empty.
        /// </summary>
        public HotspotLayoutItem InitialLayoutItem
        {
            get => LayoutItems.Count() == 0 ? null : (HotspotLayoutItem)LayoutItems[LayoutItems.Count() - 1];
            set
            {
                LayoutItems.Clear();
                if (value != null)
                    LayoutItems.Add(value);
            }
        }

        public override string TelemetryName => "Hotspot";

        public override ViewFrame CreateInstanceForClone() => new HotspotViewFrame(Id, Version, ServerId, IsDynamicHotspot, MinimumCellCount, MaximumCellCount,
            CountdownRemoveView, CountdownVisibility, MuteIncomingAudio, AllowManualClickNavigation, AllowHotkeyNavigation);

        /// <summary>
        /// The settings are copied onto the clone before base.DeepCopy runs. A clone that did not
        /// come from CreateInstanceForClone still gets them.
        /// </summary>
        public override void DeepCopy(ViewFrame clone)
        {
            var cloneFrame = (HotspotViewFrame)clone;
            cloneFrame.IsDynamicHotspot = IsDynamicHotspot;
            cloneFrame.MinimumCellCount = MinimumCellCount;
            cloneFrame.MaximumCellCount = MaximumCellCount;
            cloneFrame.CountdownRemoveView = CountdownRemoveView;
            cloneFrame.CountdownVisibility = CountdownVisibility;
            cloneFrame.MuteIncomingAudio = MuteIncomingAudio;
            cloneFrame.AllowManualClickNavigation = AllowManualClickNavigation;
            cloneFrame.AllowHotkeyNavigation = AllowHotkeyNavigation;
            base.DeepCopy(cloneFrame);
        }

        /// <summary>
        /// The model must be a HotspotViewFrame, or the cast throws. The settings are copied
        /// whatever the base merge returns.
        /// </summary>
        protected override bool UpdateObject(DatabaseModel model, object parameter)
        {
            var hotspotViewFrame = (HotspotViewFrame)model;
            bool retval = base.UpdateObject(hotspotViewFrame, parameter);
            IsDynamicHotspot = hotspotViewFrame.IsDynamicHotspot;
            MinimumCellCount = hotspotViewFrame.MinimumCellCount;
            MaximumCellCount = hotspotViewFrame.MaximumCellCount;
            CountdownRemoveView = hotspotViewFrame.CountdownRemoveView;
            CountdownVisibility = hotspotViewFrame.CountdownVisibility;
            MuteIncomingAudio = hotspotViewFrame.MuteIncomingAudio;
            AllowManualClickNavigation = hotspotViewFrame.AllowManualClickNavigation;
            AllowHotkeyNavigation = hotspotViewFrame.AllowHotkeyNavigation;
            return retval;
        }
    }
}
