/*
 * Abstract container frame whose items are view-group entries. ViewRootDto and GroupViewFrameDto
 * are registered as the concrete types the serializer may meet here, and each subclass must supply
 * its own Clone.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.LiveViewLayout
{
    /// <summary>
    ///  Folder View Frame Dto
    /// </summary>
    [KnownType(typeof (ViewRootDto))]
    [KnownType(typeof (GroupViewFrameDto))]
    [DataContract]
    public abstract class FolderViewFrameDto : ContainerViewFrameDto, ICloneable
    {
        #region Constructors

        protected FolderViewFrameDto(int? id, int? version, string name) : base(id, version, name)
        {}

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        protected FolderViewFrameDto(string name) : this(null, null, name)
        {}

        /// <summary>
        /// 
        /// </summary>
        protected FolderViewFrameDto()
        {}

        #endregion
        
        #region Public Methods

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public IList<ViewGroupLayoutItemDto> GetSortedViewGroupLayoutItemList()
        {
            // Copies the items into a new list sorted by LayoutIndex ascending. Every item must be
            // a ViewGroupLayoutItemDto, or the cast throws InvalidCastException. List.Sort is not
            // stable, so items with equal LayoutIndex may come back in either order.
            List<ViewGroupLayoutItemDto> list = new List<ViewGroupLayoutItemDto>();

            foreach (var layoutItems in LayoutItems)
            {
                    list.Add((ViewGroupLayoutItemDto)layoutItems);
            }

            list.Sort(new ViewGroupLayoutItemDtoComparer());

            return list;
        }

        public abstract object Clone();
        
        #endregion
    }
}
