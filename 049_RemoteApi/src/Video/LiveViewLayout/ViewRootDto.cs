/*
 * A concrete folder frame that ViewListsDto holds apart from its frame dictionary; Clone copies it
 * together with clones of its layout items.
 */
using System.Runtime.Serialization;
using System;


namespace WindowsClientApi.Video.LiveViewLayout
{
    /// <summary>
    /// 
    /// </summary>
    [DataContract]
    public class ViewRootDto : FolderViewFrameDto
    {
        #region Constructors

        public ViewRootDto(string name) : base(name)
        {}

        public ViewRootDto(int? id, int? version, string name) : base(id, version, name)
        {}

        private ViewRootDto() 
        {}

        #endregion

        #region Public Methods

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The clone keeps Id, Version and Name, gets clones of every layout item appended to
            // its empty list, and takes over IsPrivate.
            ViewRootDto clonedViewRootDto = new ViewRootDto(this.Id, this.Version, this.Name);
            CopyLayoutItems(clonedViewRootDto);
            clonedViewRootDto.IsPrivate = IsPrivate;
            return clonedViewRootDto;
        }   
        #endregion
    }
}
