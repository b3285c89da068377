using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;

namespace Client.Views.Navigation.Hotkey
{
  /// <summary>
  /// Carries a navigation target with the hotkey; Parameter may be null and its type depends on the
  /// hotkey.
  /// </summary>
  public class HotkeyNavigateEventArgs : HotkeyEventArgs
  {
    public HotkeyNavigateEventArgs(HotkeyName name, object parameter)
      : base(name, parameter)
    {
      Parameter = parameter;
    }

    public object Parameter { get; }
  }
}
