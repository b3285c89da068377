/*
 * Provides folder view frames: containers with a fixed closed-folder icon whose searches descend
 * only into nested folders. The FindLayoutItem methods hand the search to each child LayoutItem
 * and return the first non-null result in child order. Contains reports whether a view frame
 * appears anywhere in the folder tree.
 */
namespace Client.Views.Data
{
    using Client.Themes.Svg;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public abstract class FolderViewFrame : ContainerViewFrame
    {
        protected FolderViewFrame()
            : base()
        {
        }

        protected FolderViewFrame(int? id, int? version, Telvonex.ClientCommunication.Servers.ServerId serverId)
            : base(id, version, serverId)
        {
        }

        public override string IconTemplateKey => IconKeys.FolderClosedIconTemplate;

        public virtual IEnumerable<T> FindViewsInFolder<T>(Func<T, bool> filter = null)
            where T : ViewFrame
        {
            var result = new List<T>();

            foreach (var child in LayoutItems)
            {
                // A nested folder that is itself a T is added and then also searched, and its
                // results follow it; unlike FindViews, no visited list is kept here.
                if (child.ViewFrame is T)
                {
                    if (filter == null || filter((T)child.ViewFrame))
                    {
                        result.Add((T)child.ViewFrame);
                    }
                }

                if (child.ViewFrame is FolderViewFrame)
                {
                    result.AddRange(((FolderViewFrame)child.ViewFrame).FindViewsInFolder(filter));
                }
            }

            return result;
        }

        internal LayoutItem FindLayoutItemById(int id)
        {
            // FirstOrDefault stops at the first child that finds the id, so later children are not
            // asked; null when none does.
            return LayoutItems.Select(child => child.FindById(id, null)).FirstOrDefault(retval => retval != null);
        }

        internal LayoutItem FindLayoutItemByIndex(int index)
        {
            foreach (LayoutItem child in LayoutItems)
            {
                LayoutItem retval = child.FindByIndex(index, null);
                if (retval != null)
                {
                    return retval;
                }
            }

            return null;
        }

        internal virtual LayoutItem FindLayoutItemByViewFrameId(int viewFrameId)
        {
            return LayoutItems.Select(child => child.FindByViewFrameId(viewFrameId, null)).FirstOrDefault(retval => retval != null);
        }

        internal virtual LayoutItem FindFolderLayoutItemByViewFrameId(int viewFrameId)
        {
            // Differs from FindLayoutItemByViewFrameId only by passing true as the third argument
            // to FindByViewFrameId.
            return LayoutItems.Select(child => child.FindByViewFrameId(viewFrameId, null, true)).FirstOrDefault(retval => retval != null);
        }

        internal bool Contains(ViewFrame searchedItem)
        {
            foreach (LayoutItem child in LayoutItems)
            {
                var review = child.ViewFrame;
                // Equality here uses Equals, not IsSameViewFrame; nested folders are searched
                // depth-first, and other containers are not entered.
                if (review.Equals(searchedItem))
                {
                    return true;
                }

                if (review is FolderViewFrame nestedFolder && nestedFolder.Contains(searchedItem))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
