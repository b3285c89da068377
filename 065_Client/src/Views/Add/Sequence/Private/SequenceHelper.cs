/*
 * Static helpers for building and comparing sequence view frames. CreateSequence copies a layout
 * item's identity and its child items into a new SequenceViewFrame, then renumbers those items
 * through RefreshIndex. ContainsSequence walks container frames recursively. IsChanged compares an
 * original sequence with its clone. RefreshPosition defers a view's position and size refresh to
 * the application dispatcher.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.LiveView.Views.Data;
using Client.Properties;

namespace Client.Views.Add.Sequence.Private
{
    internal static class SequenceHelper
    {
        #region Public Properties

        public static Thickness InsertMarginThickness { get; } = new Thickness(InsertMargin);

        public static int InsertMargin
        {
            get { return 10; }
        }

        public static int MaxNumberOfCameras
        {
            get { return 4; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Sets LayoutIndex to 0, 1, 2, ... in enumeration order, so indices match positions after
        /// items are added or removed; three items get 0, 1 and 2.
        /// </summary>
        public static void RefreshIndex(ContainerViewFrame frame)
        {
            int i = 0;
            foreach (var item in frame.LayoutItems)
            {
                item.LayoutIndex = i;

                ++i;
            }
        }

        /// <summary>
        /// Queues the refresh at ContextIdle priority and returns before it runs. A null view makes
        /// the queued action do nothing.
        /// </summary>
        public static void RefreshPosition(ViewBase view)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    view?.RefreshPositionAndSize();
                }),
                DispatcherPriority.ContextIdle);
        }

        public static bool ContainsSequence(ViewFrame frame)
        {
            if (frame is MapViewFrame)
            {
                return false;
            }

            switch (frame)
            {
                case SequenceViewFrame _:
                    return true;

                case ContainerViewFrame containerFrame:
                    // Recurses into each child's frame, so a sequence at any depth returns true.
                    // An empty container returns false. A child with a null ViewFrame matches no
                    // case and counts as false.
                    return containerFrame.LayoutItems.Any(i => ContainsSequence(i.ViewFrame));
            }

            return false;
        }

        /// <summary>
        /// With a null item, the new sequence has null id and version, the parent's server id, and
        /// a unique default name from the parent. Otherwise id, version, server id and name come
        /// from the item's frame, and server id and name fall back to the parent's when null.
        /// </summary>
        public static SequenceViewFrame CreateSequence(ContainerViewFrame parent, LayoutItem item)
        {
            var result = new SequenceViewFrame(
                item?.ViewFrame.Id,
                item?.ViewFrame.Version,
                item?.ViewFrame.ServerId ?? parent.ServerId)
            {
                    Name = item?.ViewFrame.Name ?? parent.GetUniqueViewFrameName(Resources.Views_New_SalvoViewFrameName),
            };

            // Child items are copied only when the item's frame is itself a sequence. Items with a
            // null ViewFrame are skipped and the rest are cloned, so the new sequence holds its
            // own item instances.
            if (item?.ViewFrame is SequenceViewFrame sequence && sequence != null)
            {
                ((ConcurrentObservableCollection<LayoutItem>)result.LayoutItems).AddRange(sequence.LayoutItems.Where(i => null != i.ViewFrame).Select(i => i.Clone()).Cast<LayoutItem>());
                // Renumbers from zero so positions stay contiguous after null-frame items were
                // dropped.
                RefreshIndex(result);
            }

            return result;
        }

        /// <summary>
        /// True when the counts differ, or when some original item has no clone item equal on
        /// ViewFrame (compared with ==), DwellTime, PresetToken and ForcedQuality. Order is ignored
        /// and matching is not one-to-one, so originals [A, A] against clones [A, B] give false.
        /// Every item must be a SalvoLayoutItem or the Cast throws while enumerating.
        /// </summary>
        public static bool IsChanged(SequenceViewFrame original, SequenceViewFrame clone)
        {
            if (original.LayoutItems.Count != clone.LayoutItems.Count)
            {
                return true;
            }

            return original.LayoutItems
                .Cast<SalvoLayoutItem>()
                .Any(
                    o =>
                        !clone.LayoutItems
                            .Cast<SalvoLayoutItem>()
                            .Any(c =>
                                o.ViewFrame == c.ViewFrame &&
                                o.DwellTime == c.DwellTime &&
                                o.PresetToken == c.PresetToken &&
                                o.ForcedQuality == c.ForcedQuality));
        }
        #endregion Public Methods
    }
}
