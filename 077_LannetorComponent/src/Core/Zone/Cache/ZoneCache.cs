/*
 * Keeps an in-memory tree of zones under a root node, built from target data and then kept current
 * by updates, additions and removals. Lookups walk the tree through RootZone.Descendants. Zones
 * taken off their parent during an update are parked in unassignedZones until a later update lists
 * them as children again. Public methods that return a zone hand back a copy made with
 * DeepCopyZone rather than the cached node. Initialize fills the root before lookups can find
 * zones, and Clear swaps in a new empty root.
 */
using Lannetor.Component.Core.Target.Dto;
using Lannetor.Component.Core.Zone.Dto;
using Lannetor.Component.Core.Zone.Exceptions;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.Zone.Cache;

public class ZoneCache : IZoneCache
{
    /// <summary>
    /// Holds zones taken off their parent's child list during an update; UpdateChildren draws from
    /// it when such a zone is listed among an updated zone's children again.
    /// </summary>
    private readonly List<ZoneTreeNode> unassignedZones;
    private readonly ILogger<ZoneCache> logger;

    public ZoneCache(ILogger<ZoneCache> logger)
    {
        this.logger = logger;
        unassignedZones = [];
        RootZone = new ZoneTreeNode();
    }

    private ZoneTreeNode RootZone { get; set; }
    /// <summary>
    /// Recomputed on each access, so every GetZone call walks the current tree from RootZone.
    /// </summary>
    private List<ZoneTreeNode> AllZones => RootZone.Descendants();

    public void Initialize(TargetDto rootZone, List<TargetDto> allTargets)
    {
        // Fills the existing root node in place and passes null as its parent.
        RootZone.Initialize(rootZone, allTargets, null);
    }

    public List<ZoneTreeNode> GetAllZones()
    {
        // The tree is copied before it is flattened, so the list is built from the copy and not
        // from the cached nodes.
        return RootZone.DeepCopyZone()
            .Descendants();
    }

    public bool TryGetZone(string id, out ZoneTreeNode? zone)
    {
        ZoneTreeNode? zoneTreeNode = GetZone(id);
        if (zoneTreeNode == null)
        {
            logger.LogInformation("Could not find the requested zone with id: {UpdatedZoneId}", id);
            zone = null;
            return false;
        }

        // Returns a copy so the caller's edits do not reach the cache.
        zone = zoneTreeNode.DeepCopyZone();
        return true;
    }

    public ZoneTreeNode? Update(TargetDto updatedZoneTarget)
    {
        ZoneTreeNode? cachedZone = GetZone(updatedZoneTarget.Id);
        if (cachedZone == null)
        {
            logger.LogWarning("The updated zone did not exist in the cache. Id: {UpdatedZoneId}", updatedZoneTarget.Id);
            return null;
        }

        // A null NiceName throws before Enabled or the children change, so the cached zone stays
        // as it was.
        cachedZone.NiceName = updatedZoneTarget.NiceName ?? throw new ZoneException("Could not update zone because nicename was null. Id: " + updatedZoneTarget.Id, null);
        cachedZone.Enabled = updatedZoneTarget.Enabled;

        UpdateChildren(updatedZoneTarget, cachedZone);

        return cachedZone.DeepCopyZone();
    }

    public ZoneTreeNode? Update(ZoneTreeNode zone)
    {
        ZoneTreeNode? cachedZone = GetZone(zone.Id);
        if (cachedZone == null)
        {
            logger.LogWarning("Failed to find updated zone because it did not exist in the cache. Id: {UpdatedZoneId}", zone.Id);
            return null;
        }

        cachedZone.NiceName = zone.NiceName;
        cachedZone.Enabled = zone.Enabled;
        // Child ids are resolved against the cached tree; ids not found there are dropped rather
        // than added.
        List<ZoneTreeNode> newChildren = zone.Children
            .Select(child => GetZone(child.Id))
            .Where(child => child != null)
            .Select(child => child!)
            .ToList();
        ZoneTreeNode? newParent = zone.Parent != null ? GetZone(zone.Parent.Id) : null;
        // Cached children missing from the new list are parked as unassigned, which has to happen
        // before Children is replaced below.
        unassignedZones.AddRange(cachedZone.Children.Where(child => !newChildren.Contains(child)));
        // Each incoming child is taken off its previous parent's list so that it is not held in
        // two places.
        foreach (ZoneTreeNode newChild in newChildren.Where(child => child.Parent != cachedZone))
        {
            newChild.Parent?.Children.Remove(newChild);
            newChild.Parent = cachedZone;
        }
        cachedZone.Children = newChildren;
        cachedZone.WebPage = zone.WebPage;
        // Parents are compared by reference to cached nodes, so the zone moves only when the
        // resolved parent is a different node; with no resolvable parent it is parked in
        // unassignedZones.
        if (newParent != cachedZone.Parent)
        {
            cachedZone.Parent?.Children.Remove(cachedZone);
            if (newParent != null)
            {
                newParent.Children.Add(cachedZone);
            }
            else
            {
                unassignedZones.Add(cachedZone);
            }
        }
        cachedZone.Parent = newParent;

        return cachedZone.DeepCopyZone();
    }

    public bool Remove(string zoneId)
    {
        ZoneTreeNode? removedZone = GetZone(zoneId);
        if (removedZone == null)
        {
            logger.LogWarning("Could not remove zone from cache because it wasn't found");
            return false;
        }
        // A zone whose Parent is null cannot be removed this way, and false is returned.
        if (removedZone.Parent == null)
        {
            logger.LogError("Could not remove zone because it didn't have a parent. Id: " + removedZone.Id);
            return false;
        }

        // Only the parent's list changes; the removed zone keeps its own Parent and Children
        // references.
        return removedZone.Parent.Children.Remove(removedZone);
    }

    public ZoneTreeNode? Add(TargetDto zoneTarget, string parentId)
    {
        // Duplicate ids are refused, since GetZone returns only the first match.
        if (GetZone(zoneTarget.Id) != null)
        {
            logger.LogError("Can't add zone to the cache because it already exists. Id: {zoneId}", zoneTarget.Id);
            return null;
        }

        ZoneTreeNode? parentZone = GetZone(parentId);
        if (parentZone == null)
        {
            logger.LogError("Can't add zone to the cache because its parent didn't exist. Id: {zoneId}", zoneTarget.Id);
            return null;
        }

        // The new zone starts with no children; a null NiceName throws here, after both checks
        // have passed and before anything is attached.
        var zone = new ZoneTreeNode
        {
            Id = zoneTarget.Id,
            NiceName = zoneTarget.NiceName ?? throw new ZoneException("Zone did not contain a NiceName.", null),
            Enabled = zoneTarget.Enabled,
            Parent = parentZone,
            Children = []
        };
        parentZone.Children.Add(zone);
        return zone.DeepCopyZone();
    }

    public void Clear()
    {
        RootZone = new ZoneTreeNode();
    }

    /// <summary>
    /// Linear search by exact id that returns the cached node itself rather than a copy, so changes
    /// made through it alter the tree.
    /// </summary>
    protected ZoneTreeNode? GetZone(string id)
    {
        return AllZones.Find(zone => zone.Id == id);
    }

    private void UpdateChildren(TargetDto updatedZone, ZoneTreeNode cachedZone)
    {
        List<string> updatedChildrenZonesIds = updatedZone.Children.Where(child => child.StartsWith("zon_"))
            .ToList();

        // Cached children that are no longer listed are detached, whatever the zone count. For
        // example, 3 cached and 2 listed detaches the missing one; a swap detaches the dropped one.
        if (cachedZone.Children.Any(child => !updatedZone.Children.Contains(child.Id)))
        {
            List<ZoneTreeNode> removedChildren = cachedZone.Children.FindAll(
                child => !updatedZone.Children.Contains(child.Id)
            );
            unassignedZones.AddRange(removedChildren);

            cachedZone.Children.RemoveAll(child => removedChildren.Any(removedChild => removedChild.Id == child.Id));
        }

        // Only parked zones are moved in; a listed child still attached to another parent is not
        // moved by this method. For example, with cached children A, B and C, listed children B
        // and D, and D parked, A and C are parked and the zone ends with B and D.
        List<ZoneTreeNode> movedInChildren = unassignedZones.FindAll(
            z => updatedZone.Children.Any(childId => z.Id == childId)
        );

        movedInChildren.ForEach(child =>
        {
            child.Parent = cachedZone;
            cachedZone.Children.Add(child);
            unassignedZones.Remove(child);
        });
    }
}
