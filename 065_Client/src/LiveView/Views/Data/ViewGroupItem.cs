namespace Client.LiveView.Views.Data
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;

    /// <summary>
    /// Contains the <see cref="LayoutItem"/> items information about the view group name and id.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1036:OverrideMethodsOnComparableTypes", Justification = "Cannot override inherited member 'Equals(object)' because it is sealed")]
    public class ViewGroupItem : DependencyObject, System.IComparable
    {
        /// <summary>
        /// Dependency property for view group item id.
        /// </summary>
        public static readonly DependencyProperty IdProperty =
            DependencyProperty.Register("Id", typeof(int), typeof(ViewGroupItem));

        /// <summary>
        /// Dependency property for view group item name.
        /// </summary>
        public static readonly DependencyProperty NameProperty =
            DependencyProperty.Register("Name", typeof(string), typeof(ViewGroupItem));

        /// <summary>
        ///  Gets or Sets the viewframe id.
        /// </summary>
        /// <summary>
        /// DependencyProperty as the backing store for IsPrivate.
        /// </summary>
        public static readonly DependencyProperty IsPrivateProperty =
            DependencyProperty.Register("IsPrivate", typeof(bool), typeof(ViewGroupItem));

        /// <summary>
        /// Gets or sets a value indicating whether the view is private.
        /// </summary>
        public bool IsPrivate
        {
            get
            {
                return (bool)GetValue(IsPrivateProperty);
            }

            set
            {
                SetValue(IsPrivateProperty, value);
            }
        }

        public int Id
        {
            get
            {
                return (int)GetValue(IdProperty);
            }

            set
            {
                SetValue(IdProperty, value);
            }
        }

        /// <summary>
        ///  Gets or Sets the viewframe name.
        /// </summary>
        public string Name
        {
            get
            {
                return (string)GetValue(NameProperty);
            }

            set
            {
                SetValue(NameProperty, value);
            }
        }

        /// <summary>
        /// Overrides the default ToString method to return the items name instead of the classname.
        /// </summary>
        /// <returns>
        /// Viewgroup item's name.
        /// </returns>
        public override string ToString()
        {
            // Returns null when no Name is set.
            return Name;
        }
        
        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        /// <param name="obj">An object of the same type as the current instance.</param>
        /// <returns>A value that indicates the relative order of the names.</returns>
        public int CompareTo(object obj)
        {
            // A null obj throws NullReferenceException; any object is compared by its ToString
            // text using the current culture.
            return string.Compare(Name, obj.ToString(), System.StringComparison.CurrentCulture);
        }
    }
}
