/*
 * Filter predicates that decide which actions and parameters the hotkey assignment UI still
 * offers. The action filter keeps functions of the selected workspace and drops a function without
 * a parameter once a hotkey already uses it in that workspace. The parameter filter keeps items of
 * the kind the selected function expects, minus values already bound to that function.
 */
using System.Collections.Generic;
using System.Linq;
using Client.Common.Cameras.Data;
using Client.Properties;
using Client.LiveView.Views.Data;

namespace Client.Application.Hotkeys.Private.UI
{
  public static class HotkeyFilterHelper
  {
    /// <summary>
    /// Returns false when no function is selected or it takes no parameter, so the parameter list
    /// is then empty.
    /// </summary>
    public static bool FilterParameterOptions(object item, HotkeyFunctionDO selectedFunction, IEnumerable<HotkeyDO> assignedHotkeys)
    {
      if (selectedFunction == null || !selectedFunction.HasParameter)
      {
        return false;
      }

      // Only hotkeys with the same FunctionId and a parameter count as conflicts. Parameters of
      // other functions may repeat freely.
      IEnumerable<HotkeyDO> filteredHotkeys = assignedHotkeys.Where(hotkey => hotkey.HotkeyFunction.HasParameter && 
                                                                              hotkey.HotkeyFunction.FunctionId == selectedFunction.FunctionId);

      return FilterExistingParameter(item, filteredHotkeys) && 
             FilterFunctionType(item, selectedFunction);
    }

    public static bool FilterActionOptions(object item, IEnumerable<HotkeyDO> assignedHotkeys, string selectedWorkspace)
    {
      HotkeyFunctionDO function = item as HotkeyFunctionDO;
      if (function == null)
      {
        return false;
      }

      return FilterOnWorkspace(function, selectedWorkspace) &&
             FilterOnExistingFunction(function, assignedHotkeys);
    }

    private static bool FilterExistingParameter(object item, IEnumerable<HotkeyDO> hotkeys)
    {
      // Values are compared by their string form. If preset 3 is already assigned, item 3 is
      // excluded. With no matching hotkeys, All returns true and the item stays.
      return hotkeys.All(hotkey => hotkey.FunctionParameter.ToString() != item.ToString());
    }

    private static bool FilterFunctionType(object item, HotkeyFunctionDO function)
    {
      
        // The preset function expects int items and the view function expects ViewGroupItem. Every
        // other parameterized function expects CameraModel, matched by exact type, so subclasses
        // are rejected.
        if (function.FunctionName == Resources.Function_GotoPreset)
        {
            return item is int;
        }
        else if (function.FunctionName == Resources.Function_GotoView)
        {
            return item.GetType() == typeof (ViewGroupItem);
        }
        else
        {
            return item.GetType() == typeof (CameraModel);
        }
    }

    private static bool FilterOnWorkspace(HotkeyFunctionDO function, string selectedWorkspace)
    {     
      // A null or empty workspace hides every action.
      if (string.IsNullOrEmpty(selectedWorkspace))
      {
        return false;
      }

      return function.Workspace == selectedWorkspace;
    }

    private static bool FilterOnExistingFunction(HotkeyFunctionDO function, IEnumerable<HotkeyDO> assignedHotkeys)
    {      
      // A function with a parameter may be bound several times with different values. Duplicate
      // values are removed by FilterExistingParameter instead.
      if (function.HasParameter)
      {
        return true;
      }

      return !assignedHotkeys.Any(hotkey => hotkey.HotkeyFunction.FunctionId == function.FunctionId && 
                                            hotkey.HotkeyFunction.Workspace == function.Workspace);
    }
  }
}
