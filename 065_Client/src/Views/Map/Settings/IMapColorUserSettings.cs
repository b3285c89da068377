namespace Client.Views.Map.Settings
{
    using System.Collections.Generic;
    using System.Windows.Media;
    using Telvonex.UI.Mvvm.ConcurrentCollection;

    /// <summary>
    /// What callers use of <see cref="MapColorUserSettings"/>.
    /// </summary>
    public interface IMapColorUserSettings
    {
        IConcurrentObservableCollection<Color> UsedColors { get; set; }

        List<Color> LastUsedColors { get; set; }
    }
}
