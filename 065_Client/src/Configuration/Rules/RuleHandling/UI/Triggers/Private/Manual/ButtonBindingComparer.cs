/*
 * Decides whether camera or map button bindings differ from an earlier snapshot. Each public
 * method keys both sequences by id, treats a different count or an unmatched id as a change, and
 * then compares each matched pair with a private equality helper. Camera bindings compare their
 * button configurations in order, while map bindings compare placements as an unordered set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.ButtonHandling;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual
{
    internal static class ButtonBindingComparer
    {
        public static bool HasCameraBindingsChanged(
            IEnumerable<ButtonCameraBindingUpdate> currentBindings,
            IEnumerable<ButtonCameraBindingUpdate> initialBindings)
        {
            ArgumentNullException.ThrowIfNull(currentBindings);
            ArgumentNullException.ThrowIfNull(initialBindings);

            // Convert to dictionaries for faster lookup
            var currentDict = currentBindings.ToDictionary(b => b.CameraId);
            // If either sequence holds the same CameraId twice, ToDictionary throws
            // ArgumentException and no result is returned.
            var initialDict = initialBindings.ToDictionary(b => b.CameraId);

            // Check if counts are different
            if (currentDict.Count != initialDict.Count)
            {
                return true;
            }

            // Check each camera binding
            foreach (var currentEntry in currentDict)
            {
                // Equal counts plus every current key being found in the initial dictionary means
                // both key sets are identical, so ids that exist only in the initial set need no
                // separate pass. For example, current {1,2} against initial {1,3} has counts 2 and
                // 2, key 2 is missing, and the method returns true.
                if (!initialDict.TryGetValue(currentEntry.Key, out var initialBinding) ||
                    !AreCameraBindingsEqual(currentEntry.Value, initialBinding))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool HasMapBindingsChanged(
            IEnumerable<ButtonMapBindingUpdate> currentBindings,
            IEnumerable<ButtonMapBindingUpdate> initialBindings)
        {
            ArgumentNullException.ThrowIfNull(currentBindings);
            ArgumentNullException.ThrowIfNull(initialBindings);

            var currentDict = currentBindings.ToDictionary(b => b.MapId);
            // As with cameras, a duplicate MapId in either sequence makes ToDictionary throw.
            var initialDict = initialBindings.ToDictionary(b => b.MapId);

            if (currentDict.Count != initialDict.Count)
            {
                return true;
            }

            foreach (var currentEntry in currentDict)
            {
                if (!initialDict.TryGetValue(currentEntry.Key, out var initialBinding))
                {
                    return true;
                }
                if (!AreMapBindingsEqual(currentEntry.Value, initialBinding))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool AreCameraBindingsEqual(
            ButtonCameraBindingUpdate first,
            ButtonCameraBindingUpdate second)
        {
            // The id check always passes when called from the loop, because the pair was matched
            // by key. SequenceEqual is order-sensitive, so [A,B] against [B,A] counts as changed.
            return first.CameraId == second.CameraId &&
                   first.OrderedButtonConfigurations.SequenceEqual(second.OrderedButtonConfigurations);
        }

        private static bool AreMapBindingsEqual(ButtonMapBindingUpdate first, ButtonMapBindingUpdate second)
        {
            if (first.MapId != second.MapId)
            {
                return false;
            }

            // Tuples compare by value over the four fields, so order is ignored and duplicates
            // collapse. For example, two identical placements on one side equal a single such
            // placement on the other.
            var firstBindingsSet = first.Bindings.Select(b => (b.ButtonConfigurationId, b.MapId, b.PosX, b.PosY)).ToHashSet();
            var secondBindingsSet = second.Bindings.Select(b => (b.ButtonConfigurationId, b.MapId, b.PosX, b.PosY)).ToHashSet();
            if (firstBindingsSet.Count != secondBindingsSet.Count)
            {
                return false;
            }
            // With equal set sizes, every element of the first being in the second means the sets
            // are equal.
            return firstBindingsSet.All(firstBinding => secondBindingsSet.Contains(firstBinding));
        }
    }
}
