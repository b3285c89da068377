/*
 * Maps timeline data to WPF colors. Event types get fixed hex colors, and a set of event
 * categories yields the color of one chosen category, or null when no usable color exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using WindowsClientApi.Services.EventCategories;

namespace Client.Common.UI.Controls.TimeLine;

internal static class TimelineTypeHelper
{
    public static Color GetDurationEventColor(EventType eventType)
    {
        switch (eventType)
        {
            case EventType.Continuous: return (Color)ColorConverter.ConvertFromString("#009DDC");
            case EventType.External: return (Color)ColorConverter.ConvertFromString("#812990");
            case EventType.FailOver: return (Color)ColorConverter.ConvertFromString("#7A7A7A");
            case EventType.Event: return (Color)ColorConverter.ConvertFromString("#ED1A3B");
            case EventType.Motion: return (Color)ColorConverter.ConvertFromString("#ED1A3B");
            case EventType.Manual: return (Color)ColorConverter.ConvertFromString("#FFCC33");
            case EventType.Object:
                return (Color)ColorConverter.ConvertFromString("#FF69B4");
            // Any event type without a case falls back to magenta; Event and Motion share the same
            // red.
            default: return Colors.Magenta;
        }
    }

    /// <summary>
    /// Among categories with a non-null color, this picks the one with the largest KeepTime and
    /// breaks ties by Name, so keep times 7 and 30 pick the 30 one. An empty list or no colored
    /// category gives null.
    /// </summary>
    public static Color? GetEventCategoryColor(IReadOnlyList<EventCategoryDto> eventCategories)
    {
        // Use the color of the category with the longest keep time
        return ConvertColorOrNull(eventCategories.Where(c => c.Color != null)
            .OrderByDescending(s => s.KeepTime)
            .ThenBy(s => s.Name)
            .FirstOrDefault()?.Color);
    }
    
    private static Color? ConvertColorOrNull(string? colorHex)
    {
        // If the chosen category's color is an empty string, the result is null and no other
        // category is tried.
        if (string.IsNullOrEmpty(colorHex))
            return null;

        try
        {
            return (Color)ColorConverter.ConvertFromString(colorHex);
        }
        catch (FormatException)
        {
            return null;
        }
    }
}
