/*
 * Dictionary of view frames keyed by id. It can be merged in place with a newer list, after which
 * Connect links every frame back to this list. Frames of the same id and type are updated in
 * place, a frame whose type changed is replaced by the new object, new ids are added, and ids
 * absent from the new list are removed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Telvonex.Core.Logging;

namespace Client.Views.Data
{
    [Serializable]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "Reviewed.")]
    public class ViewFrameList : Dictionary<int, ViewFrame>
    {
        public ViewFrameList()
        {
        }

        protected ViewFrameList(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public void Connect()
        {
            foreach (var viewFrameDO in Values)
            {
                if (viewFrameDO == null)
                {
                    // Null entries are logged and skipped rather than connected.
                    Log.Error("viewFrameDO is null");
                    continue;
                }

                viewFrameDO.Connect(this);
            }
        }

        public void Update(ViewFrameList newViewFrameList)
        {
            // Every current frame starts as a removal candidate. Each one matched by id in the new
            // list is taken off this set.
            List<ViewFrame> viewFramesToremove = new List<ViewFrame>(Values);

            foreach (ViewFrame viewFrame in newViewFrameList.Values)
            {
                // Id.Value throws if an incoming frame has no id.
                if (ContainsKey(viewFrame.Id.Value))
                {
                    ViewFrame currentViewFrame = this[viewFrame.Id.Value];

                    if (viewFrame.GetType() != currentViewFrame.GetType())
                    {
                        Log.Warn("Updating view frames of different type but same id!!!");
                        this[viewFrame.Id.Value] = viewFrame;
                        viewFramesToremove.Remove(currentViewFrame);
                    }
                    else
                    {
                        currentViewFrame.Update(viewFrame, null, true);
                        viewFramesToremove.Remove(currentViewFrame);
                    }                                     
                }
                else
                {
                    Add(viewFrame.Id.Value, viewFrame);
                }
            }

            foreach (ViewFrame viewFrame in viewFramesToremove)
            {
                Remove(viewFrame.Id.Value);
            }

            // Connect runs after the merge, so replaced and added frames are linked too.
            Connect();
        }

        internal ViewFrame GetById(int id)
        {
            // Returns null for an unknown id instead of throwing.
            return ContainsKey(id) ? this[id] : null;
        }

        internal void Add(ViewFrame viewFrame)
        {
            Add(viewFrame.Id.Value, viewFrame);
        }
    }
}
