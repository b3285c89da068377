/*
 * Tells whether a key may not be used as a hotkey; the list holds only the left and right Windows
 * keys.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace Client.Application.Hotkeys.Private
{
  public static class HotkeyInvalidKeys
  {
    private static IList<Key> invalidKeys =
      new List<Key>
      {
        Key.LWin,
        Key.RWin
      };

    public static bool IsInvalidKey(Key key)
    {
      return invalidKeys.Contains(key);
    }
  }
}
