/*
 * Represents one entry of the PTZ priority list as text: either a level number or the localized
 * None label. It converts implicitly to and from strings and PtzPriority. Equality and hashing use
 * only the text, so separately created items with the same text, or a PtzPriority with that
 * number, compare equal. The collection Contains checks rely on this.
 */
namespace Client.Configuration.Server.UserPermission.Private.Edit
{
    using System;
    using System.Globalization;

    using Client.Properties;

    using WindowsClientApi.Common.UserHandling;

    public class PtzPriorityListItem
    {
        private readonly string priorityLevel;

        public PtzPriorityListItem(string priorityLevel)
        {
            this.priorityLevel = priorityLevel;
        }

        /// <summary>
        /// The shared None item. Converting it to PtzPriority gives a null level, and a null level
        /// converts back to this instance.
        /// </summary>
        public static PtzPriorityListItem None { get; } = new PtzPriorityListItem(Resources.None);

        public static implicit operator PtzPriorityListItem(string priorityLevel)
        {
            return new PtzPriorityListItem(priorityLevel);
        }

        public static implicit operator string(PtzPriorityListItem priority)
        {
            // A null item becomes the None label rather than null.
            return priority?.ToString() ?? Properties.Resources.None;
        }

        public static implicit operator PtzPriorityListItem(PtzPriority ptzPriority)
        {
            return ptzPriority.PtzPriorityLevel == null ? None : new PtzPriorityListItem(ptzPriority.PtzPriorityLevel.ToString());
        }

        public static implicit operator PtzPriority(PtzPriorityListItem priority)
        {
            if (priority.Equals(None))
            {
                return new PtzPriority(null);
            }

            // Parses in invariant culture, so "3" becomes level 3; text that is not an unsigned
            // number, including an empty string, throws.
            return new PtzPriority(uint.Parse(priority.priorityLevel, CultureInfo.InvariantCulture));
        }

        public override bool Equals(object obj)
        {
            switch (obj)
            {
                case PtzPriorityListItem priorityListItem:
                    return this.Equals(priorityListItem);
                // A PtzPriority is converted to an item before comparing, so level 3 equals the
                // item "3" and a null level equals None.
                case PtzPriority priority:
                    return this.Equals((PtzPriorityListItem)priority);
                default:
                    return false;
            }
        }

        public override int GetHashCode()
        {
            return this.priorityLevel?.GetHashCode() ?? 0;
        }

        public override string ToString()
        {
            return this.priorityLevel;
        }

        private bool Equals(PtzPriorityListItem priority)
        {
            return this.priorityLevel == priority.priorityLevel;
        }
    }
}
