/*
 * Dropdown item pairing a microphone usage type with an enabled flag, plus display text computed
 * once in the constructor. Equality is by value: two items match when usage and flag match, and
 * the display text is left out because it derives from usage. The == operator handles nulls and !=
 * negates it, while GetHashCode combines the same two fields so hashing agrees with equality.
 * ToString returns the display text, so a control without an item template still shows readable
 * text.
 */
using System;
using JetBrains.Annotations;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI.ConfigurationView
{
    /// <summary>
    /// An item in the dropdown list in the SoundPlaybackSelectorView, holds values for enabled and if the
    /// microphone usage support is present.
    /// </summary>
    public sealed class MicrophoneUsageItem
    {
        public MicrophoneUsageItem(MicrophoneUsageType microphoneUsage, bool isEnabled)
        {
            MicrophoneUsage = microphoneUsage;
            IsEnabled = isEnabled;
            // Captured once, so a later change of resource culture does not update an existing
            // item.
            MicrophoneUsageDisplay = microphoneUsage.ToDisplayString();
        }

        [UsedImplicitly]
        public MicrophoneUsageType MicrophoneUsage { get; }

        [UsedImplicitly]
        public bool IsEnabled { get; }

        [UsedImplicitly]
        public string MicrophoneUsageDisplay { get; }

        /// <inheritdoc />
        public static bool operator ==([CanBeNull] MicrophoneUsageItem left, [CanBeNull] MicrophoneUsageItem right)
        {
            if (ReferenceEquals(left, null) && ReferenceEquals(right, null))
            {
                return true;
            }

            // Only left is null here, so the result is false; when left is set, Equals also
            // handles a null right.
            if (ReferenceEquals(left, null))
            {
                return false;
            }

            return left.Equals(right);
        }

        /// <inheritdoc />
        public static bool operator !=([CanBeNull] MicrophoneUsageItem left, [CanBeNull] MicrophoneUsageItem right)
        {
            return !(left == right);
        }

        /// <inheritdoc />
        public override bool Equals([CanBeNull] object obj)
        {
            return Equals(obj as MicrophoneUsageItem);
        }

        /// <inheritdoc cref="IEquatable{T}" />
        [UsedImplicitly]
        public bool Equals([CanBeNull] MicrophoneUsageItem other)
        {
            // other != null goes through the overloaded operators and ends: with other set, ==
            // calls other.Equals(null), where null != null hits the both-null case and returns
            // false.
            return other != null && MicrophoneUsage == other.MicrophoneUsage && IsEnabled == other.IsEnabled;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return HashCode.Combine(MicrophoneUsage, IsEnabled);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return MicrophoneUsageDisplay;
        }
    }
}
