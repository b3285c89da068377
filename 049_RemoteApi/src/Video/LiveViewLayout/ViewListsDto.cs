/*
 * Bundles a set of view frames in a dictionary keyed by database id, plus a separate ViewRootDto.
 * AddViewFrame keys each frame by its Id and keeps the first frame for each id. ContainsViewFrame
 * and RetrieveViewFrame then look frames up by id or by name, and ToString writes the frames and
 * their layout items as a text dump.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.LiveViewLayout
{
    /// <summary>
    /// 
    /// </summary>
    [DataContract]
    public class ViewListsDto : Dto
    {
        /// <summary>
        /// ViewFrames exposes this same dictionary without a setter, so callers can still add to it
        /// directly and bypass AddViewFrame's checks.
        /// </summary>
        [DataMember]
        private IDictionary<int, ViewFrameDto> vfs = new Dictionary<int, ViewFrameDto>();

        [DataMember]
        private ViewRootDto viewRootDto;

        #region Properties

        /// <summary>
        /// 
        /// </summary>
        public IDictionary<int, ViewFrameDto> ViewFrames
        {
            get { return vfs; }
        }

        /// <summary>
        /// 
        /// </summary>
        public ViewRootDto ViewRootDto
        {
            get { return viewRootDto; }
            set { viewRootDto = value; }
        }
        #endregion
        
        #region Public Methods

        /// <summary>
        /// 
        /// </summary>
        /// <param name="theFrame"></param>
        public void AddViewFrame(ViewFrameDto theFrame)
        {
            // A null frame is ignored rather than rejected.
            if (theFrame == null)
            {
                return;
            }

            // The cast needs Id to have a value and throws InvalidOperationException otherwise. A
            // frame whose id is already present is ignored, so the first one added wins.
            if (!vfs.ContainsKey((int) theFrame.Id))
            {
                vfs.Add((int) theFrame.Id, theFrame);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool ContainsViewFrame(int id)
        {
            return vfs.ContainsKey(id);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public ViewFrameDto RetrieveViewFrame(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            // Compares names case-sensitively with ordinal comparison and returns the first match,
            // or null. With duplicate names, which frame comes first depends on the dictionary's
            // enumeration order.
            foreach (ViewFrameDto viewFrame in vfs.Values)
            {
                if (name.Equals(viewFrame.Name))
                {
                    return viewFrame;
                }
            }

            return null;
        }
        #endregion

        #region Overrides

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            
            // Header
            sb.AppendLine("------------------- ViewInformationDto -------------------");

            // View frames
            foreach (ViewFrameDto viewFrameDto in ViewFrames.Values)
            {
                sb.AppendLine("VF: " + viewFrameDto.Name);

                // Items
                var containerView = viewFrameDto as ContainerViewFrameDto;
                if (containerView != null)
                {
                    foreach (LayoutItemDto layoutItemDto in containerView.LayoutItems)
                    {
                        // Info for GridLayoutItemDto
                        var gridLayoutItemDto = layoutItemDto as GridLayoutItemDto;                        
                        // A grid item's cell is written as [X:column, Y:row, W:width, H:height]
                        // with no line break, so it prefixes the item line below.
                        if (gridLayoutItemDto != null)
                        {
                            sb.AppendFormat(CultureInfo.InvariantCulture, "[X:{0}, Y:{1}, W:{2}, H:{3}]", gridLayoutItemDto.Column, gridLayoutItemDto.Row, gridLayoutItemDto.Width, gridLayoutItemDto.Height);
                        }

                        // Indent one step
                        if (layoutItemDto.ViewIsOwned)
                        {
                            // Owned items print their ViewFrameId and referring ones put @ before
                            // it. An owned item built from a ViewFrameDto has no ViewFrameId, so
                            // only the indent appears.
                            sb.AppendLine("   " + layoutItemDto.ViewFrameId);
                        }
                        else
                        {
                            sb.AppendLine("   @" + layoutItemDto.ViewFrameId);
                        }
                    }
                }
            }

            // Footer
            sb.AppendLine("-------------------------------------------------------");
      
            // Return result
            return sb.ToString();
        }
        #endregion
    }
}
