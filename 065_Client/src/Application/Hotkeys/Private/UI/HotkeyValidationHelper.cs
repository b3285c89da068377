using System;
using System.Collections.Generic;
using System.Linq;
using Client.Properties;

namespace Client.Application.Hotkeys.Private.UI
{
    /// <summary>
    /// Decides whether a key pattern may be assigned in a workspace, given the hotkeys already
    /// assigned. The checks run in order and the first conflict found decides the result. Ok is
    /// returned only when nothing matches.
    /// </summary>
    public static class HotkeyValidationHelper
    {
        public static ValidationResult ValidateKeyPattern(KeyPatternDO keyPattern, string workspace, IEnumerable<HotkeyDO> assignedHotkeys)
        {
            // A null pattern or a null Pattern string is rejected before the StartsWith calls
            // below would dereference it. assignedHotkeys itself must not be null.
            if (keyPattern == null || keyPattern.Pattern == null)
            {
                return ValidationResult.NullOrEmpty;
            }

            // Checking for possible conflicts in case the Workspace is "All Workspaces"
            if (workspace == Resources.Hotkeys_AllWorkspaces)
            {
                // First checking for full equality of key patterns between current new key pattern and saved one
                var equalKeyPattern = assignedHotkeys.Any(hotkey => hotkey.KeyPattern.Pattern == keyPattern.Pattern);

                // For "All Workspaces" the new pattern is compared against hotkeys of every
                // workspace, not only its own.
                if (equalKeyPattern)
                {
                    // If we have a full match of key patterns then we are returning the assigned result
                    return ValidationResult.Assigned;
                }
                
                // Secondly checking for partial equality which is not allowed for "All Workspaces" hotkey functionality
                var equalParts = assignedHotkeys.Any(hotkey =>
                                                        hotkey.KeyPattern.StartsWith(keyPattern.Pattern) ||
                                                        keyPattern.StartsWith(hotkey.KeyPattern.Pattern));
                // A prefix in either direction conflicts. "A + B" clashes with an assigned "A + B
                // + C" and with an assigned "A".
                if (equalParts)
                {
                    // If we have a partial match of key patterns then we are returning the assigned part result
                    return ValidationResult.AssignedPart;
                }  
            }

            // Checking for possible conflicts in case the Workspace is equal current workspace
            // First checking for partial equality between saved key patterns and new one with current workspace
            // For all hotkeys that have the same or starts with the same pattern OR their pattern starts with the same which the new one
            var isPartialEqualWithCurrentWorkspace = assignedHotkeys.Any(hotkey => (hotkey.HotkeyFunction.Workspace == workspace &&
                                                                                   (hotkey.KeyPattern.Pattern.StartsWith(keyPattern.Pattern, StringComparison.CurrentCulture) ||
                                                                                    keyPattern.Pattern.StartsWith(hotkey.KeyPattern.Pattern, StringComparison.CurrentCulture))));

            // Only hotkeys of the same workspace count here, and a full match is reported before a
            // prefix match.
            if (isPartialEqualWithCurrentWorkspace)
            {
                // Checking for full match (equality) of key patterns for current workspace
                var fullEqualKeyPatternWithCurrentWorkspace = assignedHotkeys.Any(hotkey => hotkey.HotkeyFunction.Workspace == workspace && 
                                                                                    hotkey.KeyPattern.Pattern.Equals(keyPattern.Pattern, StringComparison.CurrentCulture));
                if (fullEqualKeyPatternWithCurrentWorkspace)
                {
                    return ValidationResult.Assigned;
                }

                // Checking for partial equality between patterns made up of more than one character
                // Example "ShiftKey + NumpadMinus" is assigned and player checks if "ShiftKey + NumpadMinus + D1" is valid - it is not so that's why it's assigned part
                var knownBugPartialEqualWithCurrentWorkspace = assignedHotkeys.Any(hotkey => (hotkey.HotkeyFunction.Workspace == workspace && 
                                                                                            hotkey.KeyPattern.StartsWith(keyPattern.Pattern)));
                // This covers only an assigned pattern that extends the new one. When the new
                // pattern extends an assigned one, the later checks decide.
                if (knownBugPartialEqualWithCurrentWorkspace)
                {
                    return ValidationResult.AssignedPart;
                }
            }

            // Checking for possible conflicts in case the Workspace is "All Workspaces"
            // First checking for partial equality between new key pattern and existing key patterns lower down the line
            var isPartialAllWorkspaceMatch = assignedHotkeys.Any(hotkey => hotkey.HotkeyFunction.Workspace == Resources.Hotkeys_AllWorkspaces &&
                                                                        (hotkey.KeyPattern.StartsWith(keyPattern.Pattern) || keyPattern.StartsWith(hotkey.KeyPattern.Pattern)));
            // Hotkeys assigned to "All Workspaces" also conflict with a pattern meant for a single
            // workspace.
            if (isPartialAllWorkspaceMatch)
            {
                // Checking for full match (equality) of key patterns
                var isFullAllWorkspaceMatch = assignedHotkeys.Any(hotkey => hotkey.HotkeyFunction.Workspace == Resources.Hotkeys_AllWorkspaces &&
                                                                            string.Compare(hotkey.KeyPattern.Pattern, keyPattern.Pattern, StringComparison.CurrentCulture) == 0);
                if (isFullAllWorkspaceMatch)
                {
                    return ValidationResult.Assigned;
                }
                
                return ValidationResult.AssignedPart;
            }

            // Checking if the pattern already exists
            // Important! The PatterId and PatternName in the KeyPattern should equal each other when created in the menu.
            if (assignedHotkeys.Any(hotkey => hotkey.KeyPattern.PatternId == keyPattern.PatternId))
            {
                return ValidationResult.Assigned;
            }

            // This writes to the caller's keyPattern, so the new WorkspaceId stays on it whatever
            // is returned below.
            keyPattern.WorkspaceId = Resources.Hotkeys_AllWorkspaces;

            if (assignedHotkeys.Any(hotkey => hotkey.KeyPattern.PatternId == keyPattern.PatternId))
            {
                return ValidationResult.Assigned;
            }

            return ValidationResult.Ok;
        }
    }
}
