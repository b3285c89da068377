/*
 * Base for items placed on the map canvas. It holds selection and alignment, each kept in the base
 * view model's Get/Set property store for binding.
 */
using Telvonex.UI.Mvvm;
using System.Windows;

namespace Client.Configuration.Cameras.ViewSettings
{
    public abstract class MapItemControlViewModelBase : ViewModelBase
    {
        public bool IsSelected
        {
            get => Get<bool>();
            set => Set(value);
        }
        
        public HorizontalAlignment HorizontalAlignment
        {
            get => Get<HorizontalAlignment>();
            set => Set(value);
        }

        public VerticalAlignment VerticalAlignment
        {
            get => Get<VerticalAlignment>();
            set => Set(value);
        }
    }
}
