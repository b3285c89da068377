/*
 * Holds an announcement folder's id, name and parent, and sorts folders by id alone, ignoring case
 * with ordinal character comparison.
 */
using System;

namespace Lannetor.Component.BFF.Aam.Announcements.Models
{
    public class AnnouncementFolderModel : IComparable<AnnouncementFolderModel>
    {
        public required string Id { get; init; }
        public required string Name { get; init; }
        public string Parent { get; init; }

        /// <summary>
        /// String.Compare ranks null below any string, so a null other sorts before this folder.
        /// </summary>
        public int CompareTo(AnnouncementFolderModel? other)
        {
            return String.Compare(Id, other?.Id, StringComparison.OrdinalIgnoreCase);
        }
    }
}
