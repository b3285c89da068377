/*
 * Wraps a value of type T in a WPF dependency object together with a checked flag, so items can be
 * bound to check boxes and the selection read back from IsChecked.
 */
namespace Client.Common.Cameras.Data
{
    using System.Windows;

    using JetBrains.Annotations;

    public class SelectableDO<T> : DependencyObject
    {
        /// <summary>
        /// Static fields exist once per closed generic type, so each SelectableDO&lt;T&gt;
        /// registers its own "Item" under its own owner type, and the names do not collide across
        /// different T.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes", Justification = "This can probably be suppressed safely - not much we can do about it. WPF works this way.")]
        public static readonly DependencyProperty ItemProperty = DependencyProperty.Register("Item", typeof(T), typeof(SelectableDO<T>));

        /// <summary>
        /// Registered without metadata, so IsChecked defaults to false.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes", Justification = "This can probably be suppressed safely - not much we can do about it. WPF works this way.")]
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(SelectableDO<T>));

        [UsedImplicitly]
        public T Item
        {
            get { return (T)GetValue(ItemProperty); }
            set { SetValue(ItemProperty, value); }
        }

        [UsedImplicitly]
        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }
    }
}
