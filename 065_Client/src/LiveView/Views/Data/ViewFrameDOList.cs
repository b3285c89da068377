using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Telvonex.Core.Logging;

namespace Client.LiveView.Views.Data
{
    /// <summary>
    /// Contains all loaded frames.
    /// It is a hash table where you can look up frames by their id.
    /// The frames will in this table be detached.
    /// (i.e. ParentFrame and ChildFrames will be null since this information is only represented in the database, but not in this table)
    /// </summary>
    [Serializable]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "Reviewed.")]
    public class ViewFrameDOList : Dictionary<int, ViewFrameDO>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewFrameDOList"/> class.
        /// </summary>
        public ViewFrameDOList()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewFrameDOList"/> class.
        /// This constructor is only needed to pass the serializable test.
        /// </summary>
        /// <param name="info">Serialized property.</param>
        /// <param name="context">Serialized property.</param>
        protected ViewFrameDOList(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Updates all child frames in this list to match the new state of the list.
        /// This method will remove any child frames that were deleted from the backend and add any new ones.
        /// It does this by keeping all user modifications.
        /// Workspaces will keep the same ids.
        /// Frame Id's in general.
        /// </summary>
        /// <param name="newViewFrameDOList">The new state of the backend view frames.</param>
        public void Update(ViewFrameDOList newViewFrameDOList)
        {
            // Start by defaulting all frames to be removed.
            List<ViewFrameDO> framesToBeRemoved = new(Values);

            // Update all frames that are backend frames.

            ViewFrameDO backendFrame;
            // Every incoming frame must have an id; Id.Value throws InvalidOperationException
            // otherwise.
            foreach (ViewFrameDO viewFrameDO in newViewFrameDOList.Values)
            {
                if (ContainsKey(viewFrameDO.Id.Value))
                {
                    backendFrame = this[viewFrameDO.Id.Value];
                    // Same id but a different frame type: the incoming object is stored in place
                    // of the old one instead of being merged into it.
                    if (viewFrameDO.GetType() != backendFrame.GetType())
                    {
                        Log.Warn("Updating view frames of different type but same id!!!");
                        this[viewFrameDO.Id.Value] = viewFrameDO;
                        framesToBeRemoved.Remove(backendFrame);
                    }
                    else
                    {
                        // Same type: the existing object is updated in place. Anything already
                        // holding it keeps a live reference.
                        backendFrame.Update(viewFrameDO);

                        // Don't remove updated frames.
                        framesToBeRemoved.Remove(backendFrame);
                    }
                }
                else
                {
                    // New frames are stored as the incoming instance itself. From then on this
                    // list and newViewFrameDOList share that object.
                    Add(viewFrameDO.Id.Value, viewFrameDO);
                }
            }

            // Remove all frames not used.
            foreach (ViewFrameDO viewFrameDO in framesToBeRemoved)
            {
                // Removal works on the snapshot taken at the start, so this dictionary can be
                // modified while the loop runs. Frames matched by id were taken
                // out of that snapshot.
                Remove(viewFrameDO.Id.Value);
            }

            // Connect all overall parents and child frames.
            foreach (ViewFrameDO frame in Values)
            {
                // Connect runs only after all adds and removals. Every frame then resolves its
                // references against the final set, and this includes frames that were not
                // updated.
                frame.Connect(this);
            }
        }

        /// <summary>
        /// Looks up a frame by its id.
        /// </summary>
        /// <param name="id">The id to look for.</param>
        /// <returns>The frame or null if it was not found.</returns>
        internal ViewFrameDO GetById(int id)
        {
            // An unknown id returns null instead of throwing KeyNotFoundException.
            if (ContainsKey(id))
            {
                return this[id];
            }

            return null;
        }

        /// <summary>
        /// Add a view frame.
        /// </summary>
        /// <param name="viewFrameDO">Specifies the view frame to be added.</param>
        internal void Add(ViewFrameDO viewFrameDO)
        {
            // The frame must have an id. A duplicate id throws ArgumentException from
            // Dictionary.Add.
            Add(viewFrameDO.Id.Value, viewFrameDO);
        }
    }
}
