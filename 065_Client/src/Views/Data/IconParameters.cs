/*
 * Bag of map-icon display settings: size, template key, color, name display, direction arrow,
 * coverage area and recording indicators. Each value is stored through the Notifier base's
 * Get/Set. DefaultIconParameters builds a new instance from MapItemDefaultValues on each read.
 * Clone copies every property into a new instance. All values are value types or strings, so a
 * clone shares nothing mutable with its source.
 */
using Telvonex.UI.Mvvm;
using Client.Views.Map;
using System.Windows.Media;

namespace Client.Views.Data
{
    public class IconParameters : Notifier, ICloneable
    {
        /// <summary>
        /// Internal, so code outside the assembly gets instances only through DefaultIconParameters
        /// or Clone.
        /// </summary>
        internal IconParameters()
        { }

        public double MapIconSize
        {
            get => Get<double>();
            set => Set(value);
        }
        public string IconTemplateKey
        {
            get => Get<string>();
            set => Set(value);
        }
        public Color IconColor
        {
            get => Get<Color>();
            set => Set(value);
        }
        public bool ShowIconName
        {
            get => Get<bool>();
            set => Set(value);
        }
        /// <summary>
        /// Applies only when ShowIconName is set; the two are stored independently here.
        /// </summary>
        public NamePosition SelectedNamePosition
        {
            get => Get<NamePosition>();
            set => Set(value);
        }
        public bool ShowDirectionArrow
        {
            get => Get<bool>();
            set => Set(value);
        }
        public bool ShowCoverageArea
        {
            get => Get<bool>();
            set => Set(value);
        }
        public int MaxNameLines
        {
            get => Get<int>();
            set => Set(value);
        }
        /// <summary>
        /// Range, width, rotation, flashing and color of the coverage area are plain stored values.
        /// No ranges are checked here.
        /// </summary>
        public double CoverageAreaRange
        {
            get => Get<double>();
            set => Set(value);
        }
        public int CoverageAreaWidth
        {
            get => Get<int>();
            set => Set(value);
        }
        public double CoverageAreaRotation
        {
            get => Get<double>();
            set => Set(value);
        }
        public bool CoverageAreaFlashOnActivity
        {
            get => Get<bool>();
            set => Set(value);
        }
        public Color CoverageAreaColor
        {
            get => Get<Color>();
            set => Set(value);
        }
        /// <summary>
        /// Stored independently of the four per-kind indicator flags below; nothing in this class
        /// links them.
        /// </summary>
        public bool ShowRecordingIndicators
        {
            get => Get<bool>();
            set => Set(value);
        }
        public bool ShowVideoRecordingIndicator
        {
            get => Get<bool>();
            set => Set(value);
        }
        public bool ShowMotionRecordingIndicator
        {
            get => Get<bool>();
            set => Set(value);
        }
        public bool ShowObjectDetectionRecordingIndicator
        {
            get => Get<bool>();
            set => Set(value);
        }
        public bool ShowActionRuleRecordingIndicator
        {
            get => Get<bool>();
            set => Set(value);
        }
        public bool SmallRecordingIndicators
        {
            get => Get<bool>();
            set => Set(value);
        }
        /// <summary>
        /// The expression body creates a new object on every read, so callers may change the result
        /// without affecting other users. IconTemplateKey is not set and stays null. Name position
        /// Bottom and ShowIconName true are fixed here, not taken from MapItemDefaultValues.
        /// Color.FromRgb gives both colors full alpha.
        /// </summary>
        public static IconParameters DefaultIconParameters => new IconParameters
        {
            IconColor = Color.FromRgb(MapItemDefaultValues.DefaultColorR, MapItemDefaultValues.DefaultColorG, MapItemDefaultValues.DefaultColorB),
            MapIconSize = MapItemDefaultValues.DefaultIconSize,
            SelectedNamePosition = NamePosition.Bottom,
            ShowIconName = true,
            ShowCoverageArea = MapItemDefaultValues.DefaultShowCoverageArea,
            ShowDirectionArrow = MapItemDefaultValues.DefaultShowDirectionArrow,
            MaxNameLines = MapItemDefaultValues.DefaultMaxNameLines,
            CoverageAreaRange = MapItemDefaultValues.DefaultFovRange,
            CoverageAreaWidth = MapItemDefaultValues.DefaultFovWidth,
            CoverageAreaRotation = MapItemDefaultValues.DefaultFovRotation,
            CoverageAreaFlashOnActivity = MapItemDefaultValues.DefaultCoverageAreaFlashOnActivity,
            CoverageAreaColor = Color.FromRgb(MapItemDefaultValues.DefaultFovColorR, MapItemDefaultValues.DefaultFovColorG, MapItemDefaultValues.DefaultFovColorB),
            ShowRecordingIndicators = MapItemDefaultValues.DefaultShowRecordingIndicators,
            ShowVideoRecordingIndicator = MapItemDefaultValues.DefaultShowVideoRecordingIndicator,
            ShowMotionRecordingIndicator = MapItemDefaultValues.DefaultShowMotionRecordingIndicator,
            ShowObjectDetectionRecordingIndicator = MapItemDefaultValues.DefaultShowObjectDetectionRecordingIndicator,
            ShowActionRuleRecordingIndicator = MapItemDefaultValues.DefaultShowActionRuleRecordingIndicator,
            SmallRecordingIndicators = MapItemDefaultValues.DefaultSmallRecordingIndicators,
        };
        /// <summary>
        /// Copies all 19 properties, IconTemplateKey included. A property added to the class must
        /// be added here too, or clones will fall back to its default.
        /// </summary>
        public object Clone() => new IconParameters
        {
            IconTemplateKey = IconTemplateKey,
            MapIconSize = MapIconSize,
            ShowIconName = ShowIconName,
            IconColor = IconColor,
            SelectedNamePosition = SelectedNamePosition,
            ShowDirectionArrow = ShowDirectionArrow,
            ShowCoverageArea = ShowCoverageArea,
            MaxNameLines = MaxNameLines,
            CoverageAreaRange = CoverageAreaRange,
            CoverageAreaWidth = CoverageAreaWidth,
            CoverageAreaRotation = CoverageAreaRotation,
            CoverageAreaFlashOnActivity = CoverageAreaFlashOnActivity,
            CoverageAreaColor = CoverageAreaColor,
            ShowRecordingIndicators = ShowRecordingIndicators,
            ShowVideoRecordingIndicator = ShowVideoRecordingIndicator,
            ShowMotionRecordingIndicator = ShowMotionRecordingIndicator,
            ShowObjectDetectionRecordingIndicator = ShowObjectDetectionRecordingIndicator,
            ShowActionRuleRecordingIndicator = ShowActionRuleRecordingIndicator,
            SmallRecordingIndicators = SmallRecordingIndicators,
        };
    }
}
