/*
 * Base for view frames that hold other views, keeping an ordered list of LayoutItemDto entries
 * that either own a frame or refer to one by id. Two lookups count only owned or only referring
 * items to find the n-th of that kind, and two match on the item's database Id. Subclasses call
 * CopyLayoutItems when cloning, and RemoveLayoutItems deletes items through the Id lookup. The
 * KnownType attributes let the serializer accept the listed subclasses wherever this abstract type
 * is declared.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using System;

namespace WindowsClientApi.Video.LiveViewLayout
{
	/// <summary>
	/// Container View Frame Dto
	/// </summary>
    [KnownType(typeof (GridViewFrameDto))]
    [KnownType(typeof (FolderViewFrameDto))]
    [KnownType(typeof (SalvoViewFrameDto))]
    [KnownType(typeof (HotspotViewFrameDto))]
    [KnownType(typeof (MapViewFrameDto))]
    [DataContract]
    public abstract class ContainerViewFrameDto : ViewFrameDto
    {
        #region Member Variables

        /// <summary>
        /// DataContractSerializer does not run field initializers, so this empty list applies only
        /// to frames built in code; a deserialized frame holds whatever list the stream carried.
        /// </summary>
        [DataMember] private IList<LayoutItemDto> layoutItems = new List<LayoutItemDto>();

        #endregion

        #region Constructors

        /// <summary>
        /// 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="version"></param>
        /// <param name="name"></param>
        protected ContainerViewFrameDto(int? id, int? version, string name) : base(id, version, name)
        {}

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        protected ContainerViewFrameDto(string name) : base(name)
        { }

        /// <summary>
        /// 
        /// </summary>
        protected ContainerViewFrameDto()
        {}

        #endregion

        #region Properties

        /// <summary>
        /// 
        /// </summary>
        public IList<LayoutItemDto> LayoutItems
        {
            get { return layoutItems; }
            // Replaces the list reference outright, and every method below enumerates it, so the
            // list must not be null.
            set { layoutItems = value; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// 
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public LayoutItemDto GetReferenceLayoutItem(int index)
        {
            // The index is zero-based among referring items alone (ViewIsOwned false). For [owned
            // A, ref B, owned C, ref D], index 0 gives B and 1 gives D; 2 or a negative index
            // returns null.
            int i = 0;

            //find the correct reference layoutItem
            foreach (LayoutItemDto itemDto in LayoutItems)
            {
                if (itemDto.ViewIsOwned == false)
                {
                    //if no more items
                    if (i == LayoutItems.Count)
                    {
                        return null;
                    }
                    
                    //if we find the correct index
                    if (i == index)
                    {
                        return itemDto;                        
                    }

                    i++;
                }
            }

            return null;
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public LayoutItemDto GetOwnedLayoutItem(int index)
        {
            // Mirrors GetReferenceLayoutItem but counts owned items only: for [owned A, ref B,
            // owned C], index 1 gives C.
            int i = 0;

            //find the correct owned layoutItem
            foreach (LayoutItemDto itemDto in LayoutItems)
            {
                if (itemDto.ViewIsOwned)
                {
                    if (i == index)
                    {
                        return itemDto;                        
                    }

                    //if no more items
                    if (i == LayoutItems.Count)
                    {
                        return null;
                    }

                    i++;                   
                }
            }

            return null;
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int GetLayoutItemIndexById(int? id)
        {
            // The position counts every item, so it indexes LayoutItems directly, and -1 means no
            // match. With int? comparison, a null id matches the first item that has no database
            // Id.
            int i = 0;

            foreach (LayoutItemDto itemDto in LayoutItems)
            {
                if (itemDto.Id == id)
                {
                    return i;
                }

                i++;
            }

            return -1;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public LayoutItemDto GetLayoutItemById(int? id)
        {
            foreach (LayoutItemDto itemDto in LayoutItems)
            {
                if (itemDto.Id == id)
                {
                    return itemDto;
                }                
            }

            return null;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="copyTo"></param>
        protected void CopyLayoutItems(ContainerViewFrameDto copyTo)
        {
            // Appends to copyTo without clearing it, so the target should start empty to avoid
            // duplicates; a Clone result that is not a LayoutItemDto is skipped.
            foreach (LayoutItemDto itemDto in LayoutItems)
            {
                LayoutItemDto copyItem = itemDto.Clone() as LayoutItemDto;
                if (copyItem != null)
                {
                    copyTo.LayoutItems.Add(copyItem);
                }
            }
        }


        /// <summary>
        ///     Remove specified layout items
        /// </summary>
        /// <param name="layoutItemsToRemove">layout items to remove</param>
        public void RemoveLayoutItems(IList<int> layoutItemsToRemove)
        {
            // Ids with no matching item are ignored. Remove on a List<T> finds the item through
            // LayoutItemDto.Equals, which compares Ids when both are set.
            foreach (int id in layoutItemsToRemove)
            {
                LayoutItemDto layoutItem = GetLayoutItemById(id);
                if (null != layoutItem)
                {
                    LayoutItems.Remove(layoutItem);
                }
            }
        }
        #endregion
    }
}
