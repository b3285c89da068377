/*
 * Holds a cache's entities in an ObservableCollection exposed through a WPF dependency property,
 * so views can bind to it, with subclasses choosing the entity type. FindById searches that list,
 * and Clear empties it in place.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using Client.Common.Cameras.Data;

namespace Client.Common.Cache
{
    public abstract class CollectionCache<T> : BaseCache where T : DbDo
    {
        /// <summary>
        /// Static fields exist once per constructed generic type, so each CollectionCache&lt;T&gt;
        /// registers its own "List" property under a distinct owner type.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes", Justification = "This can be suppressed safely in this case")]
        public static readonly DependencyProperty ListProperty = DependencyProperty.Register("List", typeof(ObservableCollection<T>), typeof(CollectionCache<T>));

        protected CollectionCache()
        {
            this.List = new ObservableCollection<T>();
        }

        public ObservableCollection<T> List
        {
            get
            {
                return (ObservableCollection<T>)GetValue(ListProperty);
            }

            private set
            {
                SetValue(ListProperty, value);
            }
        }

        public T FindById(int? id)
        {
            // A null id returns null without searching; otherwise the list is scanned in order,
            // and the first match wins if ids repeat.
            return id == null ? null : this.List.FirstOrDefault(item => item.Id == id);
        }

        public override void Clear()
        {
            Telvonex.Core.Logging.Log.Debug("Clear");
            // Empties the existing collection rather than replacing it, so bound views keep the
            // same instance.
            this.List.Clear();
        }
    }
}
