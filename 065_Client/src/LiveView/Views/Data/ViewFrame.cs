namespace Client.LiveView.Views.Data
{
    using System;
    using Telvonex.ClientCommunication.Servers;
    using Client.Common;

    /// <summary>
    /// Data object that holds information about a view frame.
    /// </summary>
    public abstract class ViewFrame : DatabaseModel, ICloneable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewFrame"/> class.
        /// </summary>
        protected ViewFrame()
        {
            // Each new frame starts with both access flags true until UpdateObject copies the real
            // values.
            Init();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewFrame"/> class.
        /// </summary>
        /// <param name="id"> The provided id. </param>
        /// <param name="version"> Version number. </param>
        /// <param name="serverId"> The current server id. </param>
        protected ViewFrame(int? id, int? version, ServerId serverId) : base(id, version, serverId)
        {
            Init();
        }

        /// <summary>Gets or sets a value indicating whether this <see cref="ViewFrame"/> has build in access.</summary>
        /// <value><c>true</c> if this instance has access; otherwise, <c>false</c>.</value>
        public bool HasAccess
        {
            get
            {
                return Get<bool>();
            }
            
            set
            {
                Set(value);
            }
        }

        /// <summary>Gets or sets a value indicating whether this <see cref="ViewFrame"/> has build edit access.</summary>
        /// <value><c>true</c> if this instance build has edit access; otherwise, <c>false</c>.</value>
        public bool HasEditAccess
        {
            get
            {
                return Get<bool>();
            }

            set
            {
                Set(value);
            }
        }

        /// <summary>Gets or sets the view frame name.</summary>
        /// <value>The name of the view frame.</value>
        public string Name
        {
            get
            {
                return Get<string>();
            }

            set
            {
                Set(value);
            }
        }

        /// <summary>Gets or sets the index of the view frame.</summary>
        /// <value>The index of the view frame.</value>
        public int ViewIndex
        {
            get
            {
                return Get<int>();
            }

            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Select a LayoutItem's sibling to represent the current ViewFrame if there is no other
        /// item already representing it.
        /// </summary>
        /// <param name="layoutItem"> The layoutitem now representing the view. </param>
        /// <returns> The item or null if no sibling was found. </returns>
        public virtual LayoutItem ClosestSibling(LayoutItem layoutItem)
        {
            // The base frame has no children, so it offers no sibling; subclasses that have
            // children override this.
            return null;
        }

        /// <summary>
        /// Return true if the viewframes are equal. Equality is defined as having the same Id,
        /// Version and ServerId.
        /// </summary>
        /// <param name="viewFrame"> The view frame to compare to. </param>
        /// <returns> True if viewframes are equal. </returns>
        public virtual bool IsSameViewFrame(ViewFrame viewFrame)
        {
            // A frame without an Id is never the same as any other frame, not even itself.
            if (!Id.HasValue || viewFrame == null)
            {
                return false;
            }

            // Each nullable is compared by value and by HasValue, so null and 0 are treated as
            // different.
            if (Id.GetValueOrDefault() != viewFrame.Id.GetValueOrDefault() || Id.HasValue != viewFrame.Id.HasValue)
            {
                return false;
            }

            // Versions must match too, so an older copy of the same frame counts as different.
            if (Version.GetValueOrDefault() != viewFrame.Version.GetValueOrDefault() || Version.HasValue != viewFrame.Version.HasValue)
            {
                return false;
            }

            return ServerId == viewFrame.ServerId;
        }

        /// <summary>
        /// Creates a new <see cref="ViewFrame"/> that is a copy of the current instance.
        /// </summary>
        /// <returns>A copy of the current instance.</returns>
        public abstract object Clone();

        /// <summary>
        /// Subclasses resolve their links to other frames through the list once all frames are
        /// loaded.
        /// </summary>
        internal abstract void Connect(ViewFrameList viewFrameList);

        /// <summary>
        /// Copies the supplied model into this object.
        /// </summary>
        /// <param name="model">The model to get data from</param>
        /// <returns>True if any value has been updated</returns>
        protected override bool UpdateObject(DatabaseModel model, object parameter) => UpdateObject(model);

        protected virtual bool UpdateObject(DatabaseModel model)
        {
            var viewFrame = (ViewFrame)model;
            var changed = base.UpdateObject(viewFrame, null);

            // These values are always copied, but only the base update decides the returned
            // changed flag.
            Name = viewFrame.Name;
            HasAccess = viewFrame.HasAccess;
            HasEditAccess = viewFrame.HasEditAccess;

            return changed;
        }

        /// <summary>
        /// Initial setup.
        /// </summary>
        private void Init()
        {
            HasAccess = true;
            HasEditAccess = true;
        }
    }
}
