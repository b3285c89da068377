namespace Client.LiveView.Views.Data
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;
    using Telvonex.Core.Logging;

    /// <summary>
    /// This class manages a dictionary containing view frames, indexed with
    /// <see cref="ViewFrame"/> id as a key
    /// </summary>
    [Serializable]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "Reviewed.")]
    public class ViewFrameList : Dictionary<int, ViewFrame>
    {
        /// <summary>Initializes a new instance of the <see cref="ViewFrameList" /> class.</summary>
        public ViewFrameList()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="ViewFrameList" /> class.</summary>
        /// <param name="info">The object to be populated with serialized data.</param>
        /// <param name="context">The destination for this serialization.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="info" /> is <see langword="null" />.</exception>
        /// <exception cref="SerializationException">The class name is <see langword="null" /> or <see cref="P:System.Exception.HResult" /> is zero (0).</exception>
        protected ViewFrameList(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Connects this instance.
        /// </summary>
        public void Connect()
        {
            // Frames are connected only after the whole list is filled, so links between frames
            // can resolve regardless of order.
            foreach (var viewFrameDo in Values)
            {
                if (viewFrameDo == null)
                {
                    Log.Error("viewFrameDO is null");
                    continue;
                }

                viewFrameDo.Connect(this);
            }
        }

        /// <summary>
        /// Updates the specified new view frame list.
        /// </summary>
        /// <param name="newViewFrameList">The new view frame list.</param>
        public void Update(ViewFrameList newViewFrameList)
        {
            // This snapshot starts as every current frame; frames that are matched get removed
            // from it, and whatever remains is then removed from the dictionary.
            var list = new List<ViewFrame>(Values);
            foreach (var viewFrame in newViewFrameList.Values)
            {
                // Every incoming frame must have an Id; a null Id throws
                // InvalidOperationException.
                if (ContainsKey(viewFrame.Id.Value))
                {
                    var myFrame = this[viewFrame.Id.Value];
                    if (viewFrame.GetType() != myFrame.GetType())
                    {
                        Log.Warn("Updating view frames of different type but same id!!!");
                        // A frame with a different type replaces the old one, and the old frame
                        // is taken out of the removal list so this key is kept.
                        this[viewFrame.Id.Value] = viewFrame;
                        list.Remove(myFrame);
                    }
                    else
                    {
                        // A frame of the same type is updated in place, so references held
                        // elsewhere stay valid.
                        myFrame.Update(viewFrame, true);
                        // Item is still in use, keep it out of the removal list
                        list.Remove(myFrame);
                    }
                }
                else
                {
                    Add(viewFrame.Id.Value, viewFrame);
                }
            }

            foreach (var viewFrame in list)
            {
                Remove(viewFrame.Id.Value);
            }

            // Links are rebuilt after the updates and removals so that no frame points at a
            // removed one.
            Connect();
        }

        /// <summary>
        /// Gets the <see cref="ViewFrame"/> with the specified id.
        /// </summary>
        /// <param name="id">Id of the element to retreive.</param>
        /// <returns>The element if available, else null.</returns>
        internal ViewFrame GetById(int id)
        {
            return ContainsKey(id) ? this[id] : null;
        }

        /// <summary>
        /// Add to list
        /// </summary>
        /// <param name="viewFrame">
        /// A <see cref="ViewFrame"/> object to add.
        /// </param>
        internal void Add(ViewFrame viewFrame)
        {
            // A frame with a null Id throws InvalidOperationException, and a duplicate Id throws
            // ArgumentException.
            Add(viewFrame.Id.Value, viewFrame);
        }
    }
}
