/*
 * Holds one recorded event type's id, name, localized title, description, parsed color and filter
 * key, built from raw values or from a server DTO. Both constructors parse the color text through
 * ConvertColorOrDefault, which falls back to DefaultColor on empty or badly formatted text, and
 * both use the name as the filter key.
 */
using Telvonex.Core.Logging;
using Telvonex.UI;
using System;
using System.Windows.Media;
using WindowsClientApi.Common.ServerManagement;

namespace Client.Common.UI.Controls.TimeLine
{
    public class RecordedEventType
    {
        private static readonly Color DefaultColor = Color.FromRgb(85, 148, 178);

        public RecordedEventType(int id, string name, string title, string description, string color)
        {
            Id = id;
            Name = name;
            Title = title;
            Description = description;
            Color = ConvertColorOrDefault(color);
            FilterKey = name;
        }

        public RecordedEventType(WindowsClientApi.VideoSourceHandling.Events.RecordedEventTypeDto dto)
        {
            Id = dto.Id;
            Name = dto.Name;
            Title = dto.Title;
            Description = dto.Description;
            Color = ConvertColorOrDefault(dto.Color);
            FilterKey = dto.Name;
        }

        public int Id { get; }
        public string Name { get; }
        public string Title { get; }
        public string Description { get; }
        public Color Color { get; }
        public string FilterKey { get; }

        /// <summary>
        /// Exact name matches give the four known names their order; any other name, including
        /// "Object detection", gets 99.
        /// </summary>
        public int DrawOrder() =>
            Name switch
            {
                "Manual" => 0,
                "Motion" => 1,
                "Action Rule" => 2,
                "Failover" => 3,
                _ => 99
            };

        private static Color ConvertColorOrDefault(string colorHex)
        {
            if (string.IsNullOrEmpty(colorHex))
            {
                Log.Debug($"Failed to create event color, no color code was received");
                return DefaultColor;
            }
            try
            {
                // Accepts any text the WPF ColorConverter understands, such as #RRGGBB or a named
                // color. Only a FormatException is caught here.
                return (Color)ColorConverter.ConvertFromString(colorHex);
            }
            catch (FormatException)
            {
                Log.Debug($"Failed to create event color, color code has invalid format: {colorHex}");
                return DefaultColor;
            }
        }
    }
}
