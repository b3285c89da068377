/*
 * Holds a small bindable view of a camera (id, version, server and name) and a camera collection
 * that can take many items at once. Each setter of the view model changes its field and raises a
 * property-changed notification only when the new value differs, so assigning an equal value stays
 * silent. Clone copies the four fields into a new instance. Filtering and sorting both work from
 * the name alone. AddRange on the collection skips per-item notifications and ends with a single
 * Reset.
 */
using System.Collections.ObjectModel;

using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;

using Client.Common.Cameras;
using Client.Common.UI.Controls.NaturalSorting;

namespace Client.Common.Cameras.Data
{
    public class MinimalCameraViewModel : ViewModelBase, IFilterable, ICloneable
    {
        private int? id;
        private int? version;
        private ServerId serverId;
        private string name;

        public MinimalCameraViewModel(int? id, int? version, ServerId serverId, string name)
        {
            this.id = id;
            this.version = version;
            this.serverId = serverId;
            this.name = name;
        }

        public int? Id
        {
            get => id;
            set
            {
                if (id != value)
                {
                    id = value;
                    OnPropertiesChanged(() => Id);
                }
            }
        }

        public int? Version
        {
            get => version;
            set
            {
                if (version != value)
                {
                    version = value;
                    OnPropertiesChanged(() => Version);
                }
            }
        }

        public ServerId ServerId
        {
            get => serverId;
            set
            {
                if (serverId != value)
                {
                    serverId = value;
                    OnPropertiesChanged(() => ServerId);
                }
            }
        }

        /// <summary>
        /// The name of the camera for sorting purposes.
        /// </summary>
        public ComparableName SortableName => new(Name);

        public string Name
        {
            get => name;
            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertiesChanged(() => Name);
                }
            }
        }

        /// <summary>
        /// The clone is a fresh object built through the constructor, so handlers subscribed to
        /// this instance's notifications are not attached to it.
        /// </summary>
        public object Clone()
        {
            return new MinimalCameraViewModel(id, version, serverId, name);
        }

        /// <summary>
        /// Only the name is offered to filters, so a search never matches on id, version or server.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            return new object[] { Name };
        }
    }

    /// <summary>
    /// <see cref="ObservableCollection{T}"/> that supports adding ranges of cameras
    /// without the individual <see cref="ObservableCollection{T}.CollectionChanged"/> 
    /// events being raised.
    /// </summary>
    public class ObservableCameraCollection : ObservableCollection<CameraModel>
    {
        public ObservableCameraCollection()
            : base()
        {
        }

        public ObservableCameraCollection(IEnumerable<CameraModel> collection)
            : base(collection)
        {
        }

        public void AddRange(IEnumerable<CameraModel> collection)
        {
            ArgumentNullException.ThrowIfNull(collection, nameof(collection));

            // An empty input returns before touching the list, so no Reset is raised when nothing
            // was added.
            if (!collection.Any())
            {
                return;
            }

            foreach (var item in collection)
            {
                // Writing to Items directly bypasses the CollectionChanged event that Add would
                // raise for each item.
                Items.Add(item);
            }

            // One Reset tells listeners to reread the whole list; for example, adding 50 cameras
            // gives one event instead of 50.
            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
                System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }
    }
}
