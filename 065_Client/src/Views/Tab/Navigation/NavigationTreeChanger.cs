/*
 * Edits the group level of a navigation tree for one plugin. The root's children are server roots,
 * found by their frame's ServerId; beneath each, a group root belongs to this plugin when its
 * Owner is the plugin's runtime type and its frame name matches. When ForceServerRoot is set, the
 * server root itself serves as the only group: adds do nothing, lookups return the server root and
 * removals clear its children. GetOrAddGroupRoot combines lookup and creation, and every operation
 * quietly returns when the server root is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication.Servers;

namespace Client.Views.Tab.Navigation
{
    public class NavigationTreeChanger
    {
        /// <summary>
        /// Full plugin list; a new group root's LayoutIndex is this plugin's position in it.
        /// </summary>
        private readonly IReadOnlyCollection<INavigationGroupPlugin> plugins;
        private readonly INavigationGroupPlugin plugin;
        /// <summary>
        /// Top of the tree; its direct children are the server roots.
        /// </summary>
        private readonly NavigationItem root;

        /// <summary>
        /// All fields stay null here, so only overridden members can run on such an instance.
        /// </summary>
        internal NavigationTreeChanger()
        { }

        internal NavigationTreeChanger(NavigationItem root, IReadOnlyCollection<INavigationGroupPlugin> plugins, INavigationGroupPlugin plugin)
        {
            this.root = root;
            this.plugins = plugins;
            this.plugin = plugin;
        }

        public virtual void RemoveGroupRoot(ServerId serverId, string groupName)
        {
            NavigationItem serverRoot = GetServerRoot(serverId);
            if (serverRoot == null)
            {
                return;
            }

            // Groups sit directly under the server root in this mode, so removing any group
            // empties it and groupName is ignored.
            if (plugin.ForceServerRoot)
            {
                serverRoot.Children.Clear();
                return;
            }

            NavigationItem groupRoot = GetGroupRoot(serverId, groupName);
            if (groupRoot == null)
            {
                return;
            }

            serverRoot.Children.Remove(groupRoot);
        }

        public virtual void RemoveAllGroupRoots()
        {
            if (plugin.ForceServerRoot)
            {
                foreach (NavigationItem serverRoot in root.Children)
                {
                    serverRoot.Children.Clear();
                }
            }
            else
            {
                foreach (NavigationItem serverRoot in root.Children)
                {
                    Type pluginType = plugin.GetType();
                    // ToList takes a snapshot first, because removing from the live collection
                    // while enumerating it would break the enumeration.
                    foreach (NavigationItem groupRoot in serverRoot.Children.Where(c => c.Owner == pluginType).ToList())
                    {
                        serverRoot.Children.Remove(groupRoot);
                    }
                }
            }
        }

        public virtual IReadOnlyList<NavigationItem> GetGroupRoots(ServerId serverId)
        {
            NavigationItem serverRoot = GetServerRoot(serverId);
            // A missing server still yields a one-element list holding null, not an empty list.
            if (serverRoot == null || plugin.ForceServerRoot)
            {
                return new List<NavigationItem> { serverRoot };
            }

            Type pluginType = plugin.GetType();
            return serverRoot.Children.Where(c => c.Owner == pluginType).ToList();
        }

        public virtual NavigationItem GetGroupRoot(ServerId serverId, string groupName)
        {
            NavigationItem serverRoot = GetServerRoot(serverId);
            if (serverRoot == null || plugin.ForceServerRoot)
            {
                return serverRoot;
            }

            Type pluginType = plugin.GetType();
            // Needs both this plugin's type as Owner and an exact name match; an entry without a
            // frame never matches a non-null name.
            return serverRoot.Children.FirstOrDefault(c => c.Owner == pluginType && c.ViewFrame?.Name == groupName);
        }

        public virtual void AddGroupRoot(ServerId serverId, string groupName)
        {
            // In forced mode the server root already acts as the group, so nothing is added.
            if (plugin.ForceServerRoot)
            {
                return;
            }

            NavigationItem groupRoot = GetGroupRoot(serverId, groupName);
            if (groupRoot != null)
            {
                return;
            }

            NavigationItem serverRoot = GetServerRoot(serverId);
            if (serverRoot == null)
            {
                return;
            }

            // With plugins [A, B, C] and this plugin B, the new root gets LayoutIndex 1.
            groupRoot = ItemHelper.CreateChild(
                ItemHelper.CreateRootLayoutItem(groupName, plugin.TelemetryName, serverId, plugins.IndexOf(p => p == plugin)),
                serverRoot,
                plugin.SortProperty);

            // CreateChild copied serverRoot's Owner, so it is replaced here; otherwise the Owner
            // filters above would never find this root.
            groupRoot.Owner = plugin.GetType();
            serverRoot.Children.Add(groupRoot);
        }

        public virtual NavigationItem GetOrAddGroupRoot(ServerId serverId, string groupName)
        {
            NavigationItem groupRoot = GetGroupRoot(serverId, groupName);
            if (groupRoot != null)
            {
                return groupRoot;
            }

            AddGroupRoot(serverId, groupName);
            // Read again after adding, so the result is still null when the server root is
            // missing.
            return GetGroupRoot(serverId, groupName);
        }

        public virtual NavigationItem GetServerRoot(ServerId serverId)
        {
            // Null children are skipped by the ?. chain; the first server root with a matching
            // ServerId wins.
            return root.Children.FirstOrDefault(c => c?.ViewFrame?.ServerId == serverId);
        }
    }
}
