/*
 * Holds the map's recently used colors as user settings. UsedColors is the observable list the
 * color picker shows and reorders, while LastUsedColors is the plain list written to XML under
 * MapColors. After loading, the saved list is copied into UsedColors, or ten default colors are
 * used when nothing was saved. Before saving, UsedColors is copied back into LastUsedColors.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Xml.Serialization;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Settings;

namespace Client.Views.Map.Settings
{
    [SingleInstance]
    [XmlRoot("MapColors")]
    public class MapColorUserSettings : UserSettingsBase, IMapColorUserSettings
    {
        public MapColorUserSettings()
        {
            LastUsedColors = new List<Color>();
            UsedColors = new ConcurrentObservableCollection<Color>();
        }

        /// <summary>
        /// Marked XmlIgnore, so only LastUsedColors is persisted and this list is rebuilt from it
        /// in LoadCompleted.
        /// </summary>
        [XmlIgnore]
        public IConcurrentObservableCollection<Color> UsedColors
        {
            get => Get<ConcurrentObservableCollection<Color>>(nameof(UsedColors));
            set => Set(value, nameof(UsedColors));
        }

        [XmlArray("LastUsedColors")]
        [XmlArrayItem("Color", typeof(Color))]
        public List<Color> LastUsedColors
        {
            get => Get<List<Color>>(nameof(LastUsedColors));
            set => Set(value, nameof(LastUsedColors));
        }

        public override void LoadCompleted()
        {
            base.LoadCompleted();
            // Locks the current LastUsedColors instance, the same object SaveStarting locks, so
            // the two copies do not interleave on that list.
            lock (LastUsedColors)
            {
                // Clearing first keeps a repeated load from appending to existing entries.
                UsedColors.Clear();
                if (!LastUsedColors.Any())
                {
                    // Add default colors
                    UsedColors.Add(Colors.White);
                    UsedColors.Add(Color.FromRgb(140, 140, 140));
                    UsedColors.Add(Color.FromRgb(77, 77, 77));
                    UsedColors.Add(Colors.Black);
                    UsedColors.Add(Color.FromRgb(255, 204, 51));
                    UsedColors.Add(Color.FromRgb(61, 200, 255));
                    UsedColors.Add(Color.FromRgb(0, 157, 220));
                    UsedColors.Add(Color.FromRgb(141, 198, 63));
                    UsedColors.Add(Color.FromRgb(237, 26, 93));
                    UsedColors.Add(Color.FromRgb(129, 41, 144));
                }
                else
                {
                    UsedColors.AddRange(LastUsedColors);
                }
            }
        }

        public override void SaveStarting()
        {
            base.SaveStarting();
            // Replaces the saved list with the current order of UsedColors, so the front entry is
            // persisted first.
            lock (LastUsedColors)
            {
                LastUsedColors.Clear();
                LastUsedColors.AddRange(UsedColors);
            }
        }

        /// <summary>
        /// Replaces both lists with new empty ones; the ten defaults are added only by
        /// LoadCompleted when LastUsedColors is empty.
        /// </summary>
        public override void LoadDefault()
        {
            base.LoadDefault();
            ResetToDefault();
        }

        private void ResetToDefault()
        {
            LastUsedColors = new List<Color>();
            UsedColors = new ConcurrentObservableCollection<Color>();
        }
    }
}
