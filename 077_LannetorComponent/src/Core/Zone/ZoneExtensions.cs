/*
 * Maps tree nodes to ZoneDto records, maps those to generic TargetDto records typed
 * "physicalZone", and rebuilds a tree from a flat list. CreateZoneTree converts the list to
 * targets, takes the one named "All zones" as root, and passes every target to
 * ZoneTreeNode.Initialize to attach the rest.
 */
using Lannetor.Component.Core.Target.Dto;
using Lannetor.Component.Core.Zone.Dto;

namespace Lannetor.Component.Core.Zone
{
    public static class ZoneExtensions
    {
        /// <summary>
        /// Children becomes a list of child ids, ParentId is null for a node without a parent, and
        /// a node without a web page gets an empty WebPageId.
        /// </summary>
        public static ZoneDto ToZoneDto(this ZoneTreeNode zone)
        {
            return new ZoneDto
            {
                Id = zone.Id,
                NiceName = zone.NiceName,
                Children = zone.Children.Select(child => child.Id).ToList(),
                ParentId = zone.Parent?.Id,
                Enabled = zone.Enabled,
                FolderStructureName = zone.FolderStructureName,
                WebPageId = zone.WebPage?.Id ?? "",
            };
        }

        public static List<ZoneDto> ToZoneDto(this List<ZoneTreeNode> zones)
        {
            return zones.Select(zone => zone.ToZoneDto()).ToList();
        }

        /// <summary>
        /// The TargetDto shares the same Children list object as the source, so edits through one
        /// show in the other.
        /// </summary>
        public static TargetDto ToTargetDto(this ZoneDto zoneDto)
        {
            return new TargetDto()
            {
                Children = zoneDto.Children,
                Enabled = zoneDto.Enabled,
                Id = zoneDto.Id,
                Type = "physicalZone",
                NiceName = zoneDto.NiceName,
            };
        }


        public static List<TargetDto> ToTargetDto(this List<ZoneDto> zoneDtos)
        {
            return zoneDtos.Select(zoneDto => zoneDto.ToTargetDto()).ToList();
        }

        public static ZoneTreeNode? CreateZoneTree(List<ZoneDto> zoneDtos)
        {
            List<TargetDto> targets = zoneDtos.ToTargetDto();
            //Find the root of the tree structure. The other zones will trace their decedents such that they will eventually arrive to the All Zones root
            TargetDto? root = targets.Find(zone => zone.NiceName?.Equals("All zones") ?? false);

            // Root matching is exact and case-sensitive, a null NiceName never matches, and the
            // first match wins; with no match, null is returned.
            if (root == null)
            {
                return null;
            }
            ZoneTreeNode rootZone = new ZoneTreeNode();
            rootZone.Initialize(root, targets, null);
            return rootZone;
        }

    }
}
