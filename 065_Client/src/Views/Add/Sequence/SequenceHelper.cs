/*
 * Builds, inspects and compares sequence view frames. CreateSequence either makes a new sequence
 * with a unique name, or copies the id, version, name and cloned items of an existing sequence and
 * renumbers them with RefreshIndex. ContainsSequence searches nested container frames recursively.
 * IsChanged compares an original container with its edited clone. RefreshPosition defers a view's
 * layout refresh to the UI dispatcher.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Client.Properties;
using Client.Views.Data;

namespace Client.Views.Add.Sequence;

public static class SequenceHelper
{
    public const int DefaultDwellTime = 5;
    public static int InsertMargin => 10;
    public static int MaxNumberOfCameras => 4;
    public static Thickness InsertMarginThickness { get; } = new(InsertMargin);

    public static void RefreshIndex(ContainerViewFrame frame)
    {
        // Numbers items 0 to n-1 in enumeration order, so after the middle of three items is
        // removed, the remaining two get 0 and 1.
        var index = 0;
        foreach (var layoutItem in frame.LayoutItems)
        {
            layoutItem.LayoutIndex = index;
            index++;
        }
    }

    public static void RefreshPosition(ViewBase view)
    {
        // Queued at ContextIdle so the refresh runs after pending higher-priority dispatcher work;
        // a null view is skipped when the callback runs.
        System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
        {
            view?.RefreshPositionAndSize();
        }, DispatcherPriority.ContextIdle);
    }

    public static bool ContainsSequence(this ViewFrame? frame)
    {
        // Map frames are ruled out first, and the search recurses only through container frames.
        if (frame is MapViewFrame)
        {
            return false;
        }

        if (frame is SequenceViewFrame)
        {
            return true;
        }

        return frame is ContainerViewFrame container && container.LayoutItems.Any(i => ContainsSequence(i.ViewFrame));

    }

    public static SequenceViewFrame CreateSequence(ContainerViewFrame parent, LayoutItem? item)
    {
        // Without an item, the id and version are null, and the server id comes from the parent.
        var sequence = new SequenceViewFrame(item?.ViewFrame.Id, item?.ViewFrame.Version, item?.ViewFrame.ServerId ?? parent.ServerId)
        {
            Name = item?.ViewFrame.Name ?? parent.GetUniqueViewFrameName(Resources.Views_New_SalvoViewFrameName),
        };

        // Only an existing sequence passes on its items; any other frame yields an empty sequence
        // that keeps that frame's name.
        if (item?.ViewFrame is not SequenceViewFrame x)
        {
            return sequence;
        }

        // Items without a frame are dropped, so the indexes are rebuilt afterwards.
        sequence.LayoutItems.AddRange(x.LayoutItems.Where(i => i.ViewFrame != null).Select(i => i.Clone()).Cast<LayoutItem>());
        RefreshIndex(sequence);

        return sequence;
    }

    public static bool IsChanged(ContainerViewFrame original, ContainerViewFrame clone)
    {
        if (original.LayoutItems.Count() != clone.LayoutItems.Count())
        {
            return true;
        }

        if (original is SequenceViewFrame originalSequence &&
            clone is SequenceViewFrame sequenceClone &&
            !string.Equals(originalSequence.Name, sequenceClone.Name, StringComparison.Ordinal))
        {
            return true;
        }

        // Every original item needs a clone item with the same frame, index, dwell time, preset
        // and quality. An original item with a null frame always counts as a change, and items
        // that are not SequenceLayoutItem make Cast throw.
        return original.LayoutItems.Cast<SequenceLayoutItem>().Any(o => !clone.LayoutItems.Cast<SequenceLayoutItem>().Any(c => o.ViewFrame != null && c.ViewFrame != null && o.ViewFrame.IsSameViewFrame(c.ViewFrame) && o.LayoutIndex == c.LayoutIndex && o.DwellTime == c.DwellTime && o.PresetToken == c.PresetToken && o.ForcedQuality == c.ForcedQuality));
    }
}
