namespace Client.LiveView.Views.Data
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Data;
    using Telvonex.ClientCommunication.Servers;
    using Client.Common;

    /// <summary>
    /// The view frame do.
    /// </summary>
    public abstract class ViewFrameDO : DbDo, ICloneable
    {
        /// <summary>
        /// The is private property.
        /// </summary>
        public static readonly DependencyProperty IsPrivateProperty = DependencyProperty.Register(
            "IsPrivate",
            typeof(bool),
            typeof(ViewFrameDO));

        /// <summary>
        /// The name property.
        /// </summary>
        public static readonly DependencyProperty NameProperty = DependencyProperty.Register(
            "Name",
            typeof(string),
            typeof(ViewFrameDO));

        /// <summary>
        /// The view index property.
        /// </summary>
        public static readonly DependencyProperty ViewIndexProperty = DependencyProperty.Register(
            "ViewIndex",
            typeof(int),
            typeof(ViewFrameDO));

        /// <summary>
        /// The folder items collection view property.
        /// </summary>
        public static readonly DependencyProperty FolderItemsCollectionViewProperty = DependencyProperty.Register(
            "FolderItemsCollectionView",
            typeof(ListCollectionView),
            typeof(ViewFrameDO));

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewFrameDO"/> class.
        /// </summary>
        protected ViewFrameDO()
        {
            // Every frame starts with an empty folder view, so bindings to
            // FolderItemsCollectionView never see null before a container fills it.
            this.Init();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewFrameDO"/> class.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <param name="version">
        /// The version.
        /// </param>
        /// <param name="serverId">
        /// The server id.
        /// </param>
        protected ViewFrameDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
            // Frames loaded with an id, version and server still get their own empty folder view,
            // the same as new frames.
            this.Init();
        }

        /// <summary>
        /// Gets or sets a value indicating whether is private.
        /// </summary>
        public bool IsPrivate
        {
            get => (bool)this.GetValue(IsPrivateProperty);

            set => this.SetValue(IsPrivateProperty, value);
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            get => (string)this.GetValue(NameProperty);

            set => this.SetValue(NameProperty, value);
        }

        /// <summary>
        /// Gets or sets the view index.
        /// </summary>
        public int ViewIndex
        {
            get => (int)this.GetValue(ViewIndexProperty);

            set => this.SetValue(ViewIndexProperty, value);
        }

        /// <summary>
        /// Gets or sets the folder items collection view.
        /// </summary>
        public ListCollectionView FolderItemsCollectionView
        {
            get => (ListCollectionView)this.GetValue(FolderItemsCollectionViewProperty);

            set => this.SetValue(FolderItemsCollectionViewProperty, value);
        }

        /// <summary>
        /// The clone.
        /// </summary>
        /// <returns>
        /// The <see cref="object"/>.
        /// </returns>
        public abstract object Clone();

        /// <summary>
        /// The closest sibling.
        /// </summary>
        /// <param name="layoutItem">
        /// The layout item.
        /// </param>
        /// <returns>
        /// The <see cref="LayoutItemDO"/>.
        /// </returns>
        public virtual LayoutItemDO ClosestSibling(LayoutItemDO layoutItem)
        {
            // The base frame has no children, so it has no sibling to offer; container frames
            // override this.
            return null;
        }

        /// <summary>
        /// The is same view frame.
        /// </summary>
        /// <param name="viewFrame">
        /// The view frame.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public virtual bool IsSameViewFrame(ViewFrameDO viewFrame)
        {
            // A frame with no id has not been stored yet, so it never matches another frame, not
            // even itself.
            if (this.Id == null || viewFrame == null)
            {
                return false;
            }

            // Id and version must both match, so two loaded copies of the same frame at different
            // versions count as different frames.
            if (this.Id != viewFrame.Id || this.Version != viewFrame.Version)
            {
                return false;
            }

            // Equal ids from different servers are different frames, so the server id is compared
            // last.
            return this.ServerId == viewFrame.ServerId;
        }

        /// <summary>
        /// The connect.
        /// </summary>
        /// <param name="viewFrameDOList">
        /// The view frame do list.
        /// </param>
        internal abstract void Connect(ViewFrameDOList viewFrameDOList);

        /// <summary>
        /// The Update object.
        /// </summary>
        /// <param name="dependencyObject">
        /// The dependency object.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        protected override bool UpdateObject(DbDo dependencyObject)
        {
            // The cast throws if the source is not a ViewFrameDO, so callers must pass a frame.
            var newViewFrame = (ViewFrameDO)dependencyObject;
            // Only the base result is returned, so changes to Name or IsPrivate alone do not make
            // this report an update.
            var dependencyObjectUpdated = base.UpdateObject(newViewFrame);
            this.Name = newViewFrame.Name;
            this.IsPrivate = newViewFrame.IsPrivate;
            return dependencyObjectUpdated;
        }

        /// <summary>
        /// The init.
        /// </summary>
        private void Init()
        {
            // A fresh list is made per instance, so frames never share a folder view.
            this.FolderItemsCollectionView = new ListCollectionView(new List<LayoutItemDO>());
        }
    }
}
