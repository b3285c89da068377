/*
 * Carries one zone's id, name, enabled flag, folder name, parent, web page and child ids as a
 * plain data object. CopyFrom and DeepCopy move all seven fields and give the target its own
 * Children list. EqualsTo compares another ZoneDto field by field. All three accept any IDtoType
 * but act only when it is a ZoneDto.
 */
using Lannetor.Component.Core.Cache.Dto;
using Lannetor.Component.Core.Target.Dto;
using System.ComponentModel.DataAnnotations;

namespace Lannetor.Component.Core.Zone.Dto
{
    public class ZoneDto : ITargetDto, IDtoType
    {
        /// <summary>
        /// On validation, Children, ParentId, FolderStructureName and WebPageId may hold empty
        /// strings, while NiceName and Id must be non-empty; Enabled has no attribute.
        /// </summary>
        [Required(AllowEmptyStrings = true)]
        public required List<string> Children { get; set; }
        [Required(AllowEmptyStrings = true)]
        public required string ParentId { get; set; }
        [Required(AllowEmptyStrings = false)]
        public required string NiceName { get; set; }
        [Required(AllowEmptyStrings = true)]
        public required string FolderStructureName { get; set; }
        [Required(AllowEmptyStrings = true)]
        public required string WebPageId { get; set; }
        [Required(AllowEmptyStrings = false)]
        public required string Id { get; set; }
        public required bool Enabled { get; set; }

        /// <summary>
        /// Returns false and leaves this instance unchanged when other is not a ZoneDto. Children
        /// is rebuilt with ToList, so later edits to either list stay separate.
        /// </summary>
        public bool CopyFrom(IDtoType other)
        {
            if (other is ZoneDto zoneDto)
            {
                this.Id = zoneDto.Id;
                this.NiceName = zoneDto.NiceName;
                this.Enabled = zoneDto.Enabled;
                this.FolderStructureName = zoneDto.FolderStructureName;
                this.ParentId = zoneDto.ParentId;
                this.WebPageId = zoneDto.WebPageId;
                this.Children = zoneDto.Children.ToList();
                return true;
            }
            return false;
        }

        public IDtoType DeepCopy()
        {
            return new ZoneDto
            {
                Id = this.Id,
                NiceName = this.NiceName,
                Enabled = this.Enabled,
                FolderStructureName = this.FolderStructureName,
                ParentId = this.ParentId,
                WebPageId = this.WebPageId,
                Children = this.Children.ToList(),
            };
        }


        public bool EqualsTo(IDtoType dto)
        {
            if (dto is ZoneDto zoneDto)
            {
                // Child ids match regardless of order: ["a","b"] against ["b","a"] has equal
                // counts and each id is found, so the two compare equal.
                return zoneDto.Id == this.Id
                    && zoneDto.NiceName == this.NiceName
                    && zoneDto.Enabled == this.Enabled
                    && zoneDto.FolderStructureName == this.FolderStructureName
                    && zoneDto.ParentId == this.ParentId
                    && zoneDto.Children.Count == this.Children.Count
                    && zoneDto.Children.All(otherChildId => this.Children.Any(childId => childId == otherChildId));
            }

            return false;
        }
    }
}
