/*
 * Builds and navigates a tree of physical zones from a flat list of target records, where each
 * record names its children by id. CreateTree finds the root record, and Initialize recursively
 * attaches each child through AddChild. A child is attached only when its record exists, has type
 * "physicalZone" and has a non-null NiceName. Nodes link back through Parent, so root lookup,
 * root-to-node paths and display names all walk upward. DeepCopyZone rebuilds the whole tree from
 * its root and returns the copy of the node it was called on.
 */
using Lannetor.Component.Core.Data.WebPages.Entities;
using Lannetor.Component.Core.Target.Dto;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lannetor.Component.Core.Zone.Dto
{
    public class ZoneTreeNode
    {
        private const string ZeroWidthSpace = "\u200b";

        public string Id { get; set; } = "";
        public string NiceName { get; set; } = "";
        public List<ZoneTreeNode> Children = new List<ZoneTreeNode>();

        public ZoneTreeNode() { }

        public ZoneTreeNode(TargetDto target, List<TargetDto> otherTargets) : this(target, otherTargets, null)
        {
        }

        private ZoneTreeNode(TargetDto target, List<TargetDto> otherTargets, ZoneTreeNode parent) : this()
        {
            Initialize(target, otherTargets, parent);
        }

        public ZoneTreeNode Parent { get; set; }
        public bool Enabled { get; set; }

        /// <summary>
        /// The root and its direct children show only their NiceName, while deeper nodes prefix
        /// their parent's path. For root R, child A and grandchild B, B gives "A&gt;" plus a
        /// zero-width space plus "B", and the root's name never appears.
        /// </summary>
        public string FolderStructureName => (Parent?.Parent != null) ? $"{Parent.FolderStructureName}>\u200b{NiceName}" : NiceName;
        public WebPage WebPage { get; set; }
        public bool UiDisabled { get; set; }

        /// <summary>
        /// This is recomputed on every access by flattening the whole tree from the root, so each
        /// duplicate check walks every node.
        /// </summary>
        private List<ZoneTreeNode> AllZones => GetRootZone().Descendants();

        public ZoneTreeNode GetRootZone()
        {
            return Parent != null ? Parent.GetRootZone() : this;
        }

        public List<ZoneTreeNode> GetTargetToRoot()
        {
            if (Parent == null)
            {
                return new List<ZoneTreeNode>()
                {
                    this
                };
            }

            // The loop collects nodes from this one up to the root, and the reverse puts the root
            // first and this node last.
            var reversedZones = new List<ZoneTreeNode>();
            ZoneTreeNode current = this;

            while (current.Parent != null)
            {
                reversedZones.Add(current);
                current = current.Parent;
            }
            reversedZones.Add(current);

            reversedZones.Reverse();

            return reversedZones;
        }

        public static ZoneTreeNode CreateTree(string rootZoneId, List<TargetDto> zoneTargets)
        {
            if (rootZoneId == null)
            {
                throw new ArgumentException("No id for root zone.");
            }

            // A record whose Id is null never matches, and a missing root throws with every
            // provided zone listed.
            var rootZone = (zoneTargets.Find(zone => zone.Id?.Equals(rootZoneId) ?? false)) ?? throw new ArgumentException($"Expected root zone to exist in list of zones. Provided zones: {String.Join(", ", zoneTargets.Select(z => z.ToString()))}");
            var tree = new ZoneTreeNode();

            tree.Initialize(rootZone, zoneTargets);

            return tree;
        }

        /// <summary>
        /// Children and WebPage are cleared first, so re-initialising a node replaces its whole
        /// subtree. WebPage is never taken from the target.
        /// </summary>
        public void Initialize(TargetDto target, List<TargetDto> otherTargets, ZoneTreeNode parent = null)
        {
            Children.Clear();
            WebPage = null;
            Id = target.Id;
            NiceName = target.NiceName;
            Enabled = target.Enabled;
            // Parent must be set before the loop, so that a grandchild's duplicate check can reach
            // the real root through GetRootZone.
            Parent = parent;

            foreach (string childId in target.Children)
            {
                var child = otherTargets?.Find(other => other.Id == childId);
                if (child != null && child.Type == "physicalZone" && child.NiceName != null)
                {
                    this.AddChild(child, otherTargets);
                }
            }
        }

        /// <summary>
        /// The child joins Children before it is initialised, so checks made deeper down see it. An
        /// id cycle such as A to B to A therefore throws here. When otherTargets is null, the new
        /// child gets no children.
        /// </summary>
        public ZoneTreeNode AddChild(TargetDto zoneTarget, List<TargetDto> otherTargets = null)
        {
            CheckForDuplicates(zoneTarget);
            var child = new ZoneTreeNode();
            Children.Add(child);
            child.Initialize(zoneTarget, otherTargets, this);

            return child;
        }


        /// <summary>
        /// The nodes come out in pre-order: this node first, then each child's subtree in the order
        /// of Children.
        /// </summary>
        public List<ZoneTreeNode> Descendants()
        {
            var list = new List<ZoneTreeNode>() { this };
            if (Children.Count == 0)
            {
                return list;
            }

            foreach (var child in Children)
            {
                list = list.Concat(child.Descendants()).ToList();
            }

            return list;
        }

        public ZoneTreeNode DeepCopyZone()
        {
            var rootZone = GetRootZone();
            var deepCopiedRoot = CreateNode(rootZone);
            deepCopiedRoot.Children = rootZone.Children.Select(child => child.DeepCopyChild(deepCopiedRoot)).ToList();

            // The copy always spans the entire tree, and this node's copy is found again by Id,
            // which depends on Ids being unique.
            return deepCopiedRoot.Descendants().Find(zone => zone.Id == this.Id);
        }

        private ZoneTreeNode DeepCopyChild(ZoneTreeNode parent)
        {
            var copiedChild = CreateNode(this, parent);
            copiedChild.Children = this.Children.Select(child => child.DeepCopyChild(copiedChild)).ToList();

            return copiedChild;
        }

        /// <summary>
        /// WebPage is copied into a new instance, so copies never share it with the source.
        /// Children starts empty for the caller to fill.
        /// </summary>
        private static ZoneTreeNode CreateNode(ZoneTreeNode node, ZoneTreeNode parent = null)
        {
            return new ZoneTreeNode()
            {
                Id = node.Id,
                NiceName = node.NiceName,
                Enabled = node.Enabled,
                Parent = parent,
                WebPage = node.WebPage == null ? null : new WebPage() 
                {
                    Id = node.WebPage.Id,
                    Key = node.WebPage.Key,
                    Name = node.WebPage.Name,
                    Uri = node.WebPage.Uri,
                    AamKey = node.WebPage.AamKey,
                },
                Children = new List<ZoneTreeNode>()
            };
        }

        private void CheckForDuplicates(TargetDto newZone)
        {
            if (AllZones.Find(zone => zone.Id == newZone.Id) != null)
            {
                throw new ArgumentException($"Zones have invalid tree structure, {newZone} already exists in this tree.");
            }
        }

        public override string ToString()
        {
            return FolderStructureName;
        }
    }
}
