/*
 * Defines the live view workspace's hotkey functions and the default joystick and keyboard
 * bindings for them. The constructor builds a fixed list of function descriptors, each pairing an
 * enum id, a localized name and a lambda that forwards to the live view control or, for views, to
 * GotoView. GetDefaultHotkeys then looks up each function by id in that list and attaches a key
 * pattern built from a joystick button label or from keyboard keys. GotoView resolves a view group
 * on the selected server and navigates on the main window when it is active, and through the
 * monitor service otherwise.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Client.Application.Hotkeys;
using Client.Application.ViewNavigation;
using Client.Common.Cache;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;
using Client.LiveView.WorkspaceLiveView.Monitor;

namespace Client.LiveView.WorkspaceLiveView.Private
{
	/// <summary>
	/// The function list is built once in the constructor and the same list is handed to every
	/// caller of GetHotkeyFunctions, so each lambda keeps using the control injected here.
	/// </summary>
	[SingleInstance]
	public class LiveViewHotkeysFunctions : ILiveViewHotkeysFunctions
	{
		/// <summary>
		/// Target of every hotkey lambda except GotoView, which navigates through the navigation
		/// and monitor services instead.
		/// </summary>
		private readonly ILiveViewControl control;
		private readonly IViewNavigationService viewNavigationService;
		private readonly IMonitorService monitorService;
		/// <summary>
		/// Together with serverSelectionService, picks the view cache that GotoView searches; the
		/// selected server is read on each call, not fixed at construction.
		/// </summary>
		private readonly ICacheService cacheService;
		private readonly IServerSelectionService serverSelectionService;
		/// <summary>
		/// Filled by BuildHotKeyFunctions and searched by GetHotkeyFunction, so it has to exist
		/// before GetDefaultHotkeys runs.
		/// </summary>
		private IList<HotkeyFunctionDO> hotkeyFunctions;
		/// <summary>
		/// Captured once at construction and used to format the joystick button labels, so a later
		/// culture change does not alter those labels.
		/// </summary>
		private readonly CultureInfo culture = CultureInfo.CurrentCulture;

		public LiveViewHotkeysFunctions(ILiveViewControl control, IViewNavigationService viewNavigationService, IMonitorService monitorService, ICacheService cacheService, IServerSelectionService serverSelectionService)
		{
			this.control = control;
			this.viewNavigationService = viewNavigationService;
			this.monitorService = monitorService;
			this.cacheService = cacheService;
			this.serverSelectionService = serverSelectionService;
			// Has to run here: GetDefaultHotkeys resolves each default through GetHotkeyFunction,
			// which reads the list built by this call.
			BuildHotKeyFunctions();
		}

		/// <summary>
		/// Creates one descriptor per HotkeyFunctionId member, all tagged with the live view
		/// workspace name; entries that take no argument leave AvailableParameters unset and ignore
		/// the parameter passed to their lambda.
		/// </summary>
		private void BuildHotKeyFunctions()
		{
			hotkeyFunctions = new List<HotkeyFunctionDO>
			{
				new HotkeyFunctionDO
				{
					// The enum value cast to int is the FunctionId that GetHotkeyFunction later
					// matches. GotoPreset offers the boxed ints 0 through 19 as parameters and
					// unboxes the chosen one; GotoView starts with an empty parameter list and its
					// lambda expects a ViewGroupItem, whose Id it passes on.
					FunctionId = (int) HotkeyFunctionId.GotoPreset,
					AvailableParameters = Enumerable.Range(0, 20).Cast<object>().ToList(),
					Function = parameter => control.GotoPreset((int) parameter),
					FunctionName = Properties.Resources.Function_GotoPreset,
					Workspace = LiveViewWorkspace.Name,
				},
				new HotkeyFunctionDO
				{
					FunctionId = (int) HotkeyFunctionId.GotoView,
					AvailableParameters = new List<object>(),
					Function = parameter => GotoView(((ViewGroupItem) parameter).Id),
					FunctionName = Properties.Resources.Function_GotoView,
					Workspace = LiveViewWorkspace.Name,
				},
				new HotkeyFunctionDO
				{
					FunctionId = (int) HotkeyFunctionId.LiveViewSnapshot,
					Function = parameter => control.Snapshot(),
					FunctionName = Properties.Resources.Function_Snapshot,
					Workspace = LiveViewWorkspace.Name,
				},
				new HotkeyFunctionDO
				{
					FunctionId = (int) HotkeyFunctionId.LiveViewToggleMute,
					Function = parameter => control.ToggleMute(),
					FunctionName = Properties.Resources.Function_ToggleMute,
					Workspace = LiveViewWorkspace.Name,
				},
				new HotkeyFunctionDO
				{
					FunctionId = (int) HotkeyFunctionId.SalvoNext,
					Function = parameter => control.SalvoNext(),
					FunctionName = Properties.Resources.Function_SalvoNext,
					Workspace = LiveViewWorkspace.Name,
				},
				new HotkeyFunctionDO
				{
					FunctionId = (int) HotkeyFunctionId.SalvoPrevious,
					Function = parameter => control.SalvoPrevious(),
					FunctionName = Properties.Resources.Function_SalvoPrevious,
					Workspace = LiveViewWorkspace.Name,
				},
				new HotkeyFunctionDO
				{
					FunctionId = (int) HotkeyFunctionId.SplitViewNext,
					Function = parameter => control.SplitViewNext(),
					FunctionName = Properties.Resources.Function_SplitViewNext,
					Workspace = LiveViewWorkspace.Name,
				},
				new HotkeyFunctionDO
				{
					FunctionId = (int) HotkeyFunctionId.SplitViewPrevious,
					Function = parameter => control.SplitViewPrevious(),
					FunctionName = Properties.Resources.Function_SplitViewPrevious,
					Workspace = LiveViewWorkspace.Name,
				},
				new HotkeyFunctionDO
				{
					FunctionId = (int) HotkeyFunctionId.ToggleHold,
					Function = parameter => control.ToggleHold(),
					FunctionName = Properties.Resources.Function_ToggleHold,
					Workspace = LiveViewWorkspace.Name,
				},
				new HotkeyFunctionDO
				{
					FunctionId = (int) HotkeyFunctionId.ToggleManualRecording,
					Function = parameter => control.ToggleManualRecording(),
					FunctionName = Properties.Resources.Function_ToggleManualRecording,
					Workspace = LiveViewWorkspace.Name,
				},
				new HotkeyFunctionDO
				{
					FunctionId = (int) HotkeyFunctionId.InstantReplay,
					Function = parameter => control.InstantReplay(),
					FunctionName = Properties.Resources.Function_InstantReplay,
					Workspace = LiveViewWorkspace.Name,
				},
				new HotkeyFunctionDO
				{
					FunctionId = (int) HotkeyFunctionId.ToggleSplitViewSingleView,
					Function = parameter => control.ToggleSplitViewSingleView(),
					FunctionName = Properties.Resources.Function_ToggleSplitViewSingleView,
					Workspace = LiveViewWorkspace.Name,
				},
				new HotkeyFunctionDO
				{
					FunctionId = (int) HotkeyFunctionId.ZoomIn,
					Function = parameter => control.ZoomIn(),
					FunctionName = Properties.Resources.Function_ZoomIn,
					Workspace = LiveViewWorkspace.Name,
				},
				new HotkeyFunctionDO
				{
					FunctionId = (int) HotkeyFunctionId.ZoomOut,
					Function = parameter => control.ZoomOut(),
					FunctionName = Properties.Resources.Function_ZoomOut,
					Workspace = LiveViewWorkspace.Name,
				},
				new HotkeyFunctionDO
				{
					FunctionId = (int) HotkeyFunctionId.RestoreZoom,
					Function = parameter => control.RestoreZoom(),
					FunctionName = Properties.Resources.Function_RestoreZoom,
					Workspace = LiveViewWorkspace.Name,
				},
				new HotkeyFunctionDO
				{
					FunctionId = (int) HotkeyFunctionId.QuickSearch,
					Function = parameter => control.QuickSearch(),
					FunctionName = Properties.Resources.Views_ShowRecordings,
					Workspace = LiveViewWorkspace.Name,
				},
				new HotkeyFunctionDO
				{
					FunctionId = (int) HotkeyFunctionId.PanLeft,
					Function = parameter => control.PanLeft(),
					FunctionName = Properties.Resources.Function_PanLeft,
					Workspace = LiveViewWorkspace.Name,
				},
				new HotkeyFunctionDO
				{
					FunctionId = (int) HotkeyFunctionId.PanRight,
					Function = parameter => control.PanRight(),
					FunctionName = Properties.Resources.Function_PanRight,
					Workspace = LiveViewWorkspace.Name,
				},
				new HotkeyFunctionDO
				{
					FunctionId = (int) HotkeyFunctionId.TiltUp,
					Function = parameter => control.TiltUp(),
					FunctionName = Properties.Resources.Function_TiltUp,
					Workspace = LiveViewWorkspace.Name,
				},
				new HotkeyFunctionDO
				{
					FunctionId = (int) HotkeyFunctionId.TiltDown,
					Function = parameter => control.TiltDown(),
					FunctionName = Properties.Resources.Function_TiltDown,
					Workspace = LiveViewWorkspace.Name,
				},
			};
		}

		/// <summary>
		/// Returns the shared list itself rather than a copy, so a change a caller makes to it is
		/// seen by later lookups in GetHotkeyFunction.
		/// </summary>
		public IList<HotkeyFunctionDO> GetHotkeyFunctions()
		{
			return hotkeyFunctions;
		}

		/// <summary>
		/// Builds a new list on every call: six joystick bindings first, then fourteen keyboard
		/// bindings, each bound to the descriptor object shared from hotkeyFunctions.
		/// </summary>
		public IList<HotkeyDO> GetDefaultHotkeys()
		{
			return new List<HotkeyDO>
			{
				#region Joystick buttons
				new HotkeyDO
				{
					// Display names count presets from 1 while FunctionParameter counts from 0:
					// joystick buttons 1 to 4 go to presets 0 to 3, as do keys D1 to D4 below.
					// Button labels come from the Hotkeys_Button format string filled with the
					// button number, for example 7 for ToggleSplitViewSingleView.
					DeviceType = HotkeyDeviceType.Joystick,
					DisplayName = $"{Properties.Resources.Function_GotoPreset}1",
					FunctionParameter = 0,
					HotkeyFunction = GetHotkeyFunction((int) HotkeyFunctionId.GotoPreset),
					KeyPattern = GetKeyPattern(string.Format(culture, Properties.Resources.Hotkeys_Button, 1))
				},
				new HotkeyDO
				{
					DeviceType = HotkeyDeviceType.Joystick,
					DisplayName = $"{Properties.Resources.Function_GotoPreset}2",
					FunctionParameter = 1,
					HotkeyFunction = GetHotkeyFunction((int) HotkeyFunctionId.GotoPreset),
					KeyPattern = GetKeyPattern(string.Format(culture, Properties.Resources.Hotkeys_Button, 2))
				},
				new HotkeyDO
				{
					DeviceType = HotkeyDeviceType.Joystick,
					DisplayName = $"{Properties.Resources.Function_GotoPreset}3",
					FunctionParameter = 2,
					HotkeyFunction = GetHotkeyFunction((int) HotkeyFunctionId.GotoPreset),
					KeyPattern = GetKeyPattern(string.Format(culture, Properties.Resources.Hotkeys_Button, 3))
				},
				new HotkeyDO
				{
					DeviceType = HotkeyDeviceType.Joystick,
					DisplayName = $"{Properties.Resources.Function_GotoPreset}4",
					FunctionParameter = 3,
					HotkeyFunction = GetHotkeyFunction((int) HotkeyFunctionId.GotoPreset),
					KeyPattern = GetKeyPattern(string.Format(culture, Properties.Resources.Hotkeys_Button, 4))
				},
				new HotkeyDO
				{
					DeviceType = HotkeyDeviceType.Joystick,
					DisplayName = Properties.Resources.Function_ToggleSplitViewSingleView,
					FunctionParameter = null,
					HotkeyFunction = GetHotkeyFunction((int) HotkeyFunctionId.ToggleSplitViewSingleView),
					KeyPattern = GetKeyPattern(string.Format(culture, Properties.Resources.Hotkeys_Button, 7))
				},
				new HotkeyDO
				{
					DeviceType = HotkeyDeviceType.Joystick,
					DisplayName = Properties.Resources.Function_ToggleManualRecording,
					FunctionParameter = null,
					HotkeyFunction = GetHotkeyFunction((int) HotkeyFunctionId.ToggleManualRecording),
					KeyPattern = GetKeyPattern(string.Format(culture, Properties.Resources.Hotkeys_Button, 10))
				},
				#endregion

				#region Keyboard Hotkeys
				//Goto Preset
				new HotkeyDO
				{
					DeviceType = HotkeyDeviceType.Keyboard,
					DisplayName = $"{Properties.Resources.Function_GotoPreset}1",
					FunctionParameter = 0,
					HotkeyFunction = GetHotkeyFunction((int) HotkeyFunctionId.GotoPreset),
					KeyPattern = GetKeyPattern(new List<Key> {Key.D1})
				},
				new HotkeyDO
				{
					DeviceType = HotkeyDeviceType.Keyboard,
					DisplayName = $"{Properties.Resources.Function_GotoPreset}2",
					FunctionParameter = 1,
					HotkeyFunction = GetHotkeyFunction((int) HotkeyFunctionId.GotoPreset),
					KeyPattern = GetKeyPattern(new List<Key> {Key.D2})
				},
				new HotkeyDO
				{
					DeviceType = HotkeyDeviceType.Keyboard,
					DisplayName = $"{Properties.Resources.Function_GotoPreset}3",
					FunctionParameter = 2,
					HotkeyFunction = GetHotkeyFunction((int) HotkeyFunctionId.GotoPreset),
					KeyPattern = GetKeyPattern(new List<Key> {Key.D3})
				},
				new HotkeyDO
				{
					DeviceType = HotkeyDeviceType.Keyboard,
					DisplayName = $"{Properties.Resources.Function_GotoPreset}4",
					FunctionParameter = 3,
					HotkeyFunction = GetHotkeyFunction((int) HotkeyFunctionId.GotoPreset),
					KeyPattern = GetKeyPattern(new List<Key> {Key.D4})
				},
				
				new HotkeyDO
				{
					DeviceType = HotkeyDeviceType.Keyboard,
					DisplayName = Properties.Resources.Function_ToggleManualRecording,
					FunctionParameter = null,
					HotkeyFunction = GetHotkeyFunction((int) HotkeyFunctionId.ToggleManualRecording),
					KeyPattern = GetKeyPattern(new List<Key> {Key.R})
				},
				new HotkeyDO
				{
					DeviceType = HotkeyDeviceType.Keyboard,
					DisplayName = Properties.Resources.Function_ToggleMute,
					FunctionParameter = null,
					HotkeyFunction = GetHotkeyFunction((int) HotkeyFunctionId.LiveViewToggleMute),
					KeyPattern = GetKeyPattern(new List<Key> {Key.M})
				},
				new HotkeyDO
				{
					DeviceType = HotkeyDeviceType.Keyboard,
					DisplayName = Properties.Resources.Function_Snapshot,
					FunctionParameter = null,
					HotkeyFunction = GetHotkeyFunction((int) HotkeyFunctionId.LiveViewSnapshot),
					KeyPattern = GetKeyPattern(new List<Key> {Key.F12})
				},
				new HotkeyDO
				{
					DeviceType = HotkeyDeviceType.Keyboard,
					DisplayName = Properties.Resources.Function_ZoomIn,
					FunctionParameter = null,
					HotkeyFunction = GetHotkeyFunction((int) HotkeyFunctionId.ZoomIn),
					KeyPattern = GetKeyPattern(new List<Key> {Key.Add})
				},
				new HotkeyDO
				{
					DeviceType = HotkeyDeviceType.Keyboard,
					DisplayName = Properties.Resources.Function_ZoomOut,
					FunctionParameter = null,
					HotkeyFunction = GetHotkeyFunction((int) HotkeyFunctionId.ZoomOut),
					KeyPattern = GetKeyPattern(new List<Key> {Key.Subtract})
				},
				new HotkeyDO
				{
					DeviceType = HotkeyDeviceType.Keyboard,
					DisplayName = Properties.Resources.Function_RestoreZoom,
					FunctionParameter = null,
					HotkeyFunction = GetHotkeyFunction((int) HotkeyFunctionId.RestoreZoom),
					KeyPattern = GetKeyPattern(new List<Key> {Key.D0})
				},
				new HotkeyDO
				{
					DeviceType = HotkeyDeviceType.Keyboard,
					DisplayName = Properties.Resources.Function_PanLeft,
					FunctionParameter = null,
					HotkeyFunction = GetHotkeyFunction((int) HotkeyFunctionId.PanLeft),
					KeyPattern = GetKeyPattern(new List<Key> {Key.Left})
				},
				new HotkeyDO
				{
					DeviceType = HotkeyDeviceType.Keyboard,
					DisplayName = Properties.Resources.Function_PanRight,
					FunctionParameter = null,
					HotkeyFunction = GetHotkeyFunction((int) HotkeyFunctionId.PanRight),
					KeyPattern = GetKeyPattern(new List<Key> {Key.Right})
				},
				new HotkeyDO
				{
					DeviceType = HotkeyDeviceType.Keyboard,
					DisplayName = Properties.Resources.Function_TiltUp,
					FunctionParameter = null,
					HotkeyFunction = GetHotkeyFunction((int) HotkeyFunctionId.TiltUp),
					KeyPattern = GetKeyPattern(new List<Key> {Key.Up})
				},
				new HotkeyDO
				{
					DeviceType = HotkeyDeviceType.Keyboard,
					DisplayName = Properties.Resources.Function_TiltDown,
					FunctionParameter = null,
					HotkeyFunction = GetHotkeyFunction((int) HotkeyFunctionId.TiltDown),
					KeyPattern = GetKeyPattern(new List<Key> {Key.Down})
				},
				#endregion
			};
		}

		/// <summary>
		/// First throws InvalidOperationException when no descriptor has the id, so every id used
		/// in GetDefaultHotkeys must appear in BuildHotKeyFunctions; with duplicate ids the
		/// earliest entry wins.
		/// </summary>
		private HotkeyFunctionDO GetHotkeyFunction(int functionId)
		{
			return hotkeyFunctions.First(function => function.FunctionId == functionId);
		}

		/// <summary>
		/// Only the first key decides which form is built, and First throws on an empty sequence.
		/// </summary>
		private static KeyPatternDO GetKeyPattern(IEnumerable<Key> keys)
		{
			// A direct key becomes a pattern made of its own name alone.
			if (HotkeyDirectKeys.IsDirectKey(keys.First()))
			{
				// Any keys after the first are dropped on this path.
				var pattern = KeyNameHelper.GetKeyName(keys.First());
				return new KeyPatternDO { WorkspaceId = LiveViewWorkspace.Name, Pattern = pattern };
			}
			else
			{
				// Other keys get a LeftCtrl prefix: for keys {A, B}, the pattern is name(LeftCtrl)
				// + Separator + name(A) + Separator + name(B).
				var pattern = KeyNameHelper.GetKeyName(Key.LeftCtrl);
				foreach (var key in keys)
				{
					pattern += KeyPatternDO.Separator + KeyNameHelper.GetKeyName(key);
				}
				return new KeyPatternDO { WorkspaceId = LiveViewWorkspace.Name, Pattern = pattern };
			}
		}

		/// <summary>
		/// The formatted joystick button label is stored unchanged as the pattern.
		/// </summary>
		private static KeyPatternDO GetKeyPattern(string button)
		{
			return new KeyPatternDO { WorkspaceId = LiveViewWorkspace.Name, Pattern = button };
		}
		
		/// <summary>
		/// Returns false when the id does not resolve to a view group, and true once navigation has
		/// been handed off.
		/// </summary>
		private bool GotoView (int id)
		{
			// Looks up the view cache of whichever server is selected at the moment of the call.
			var viewCache = cacheService.GetCache<IViewCache>(serverSelectionService.SelectedServerId);
			LayoutItem item = viewCache.RootViewFrame.FindLayoutItemById(id);

			ViewGroupLayoutItem viewGroupLayoutItem;
			// The as cast yields null both when no item is found and when the item is a different
			// layout type, so both cases return false without navigating.
			if ((viewGroupLayoutItem = item as ViewGroupLayoutItem) == null)
			{
				return false;
			}

			// When the main window has focus, the view opens through the view navigation service;
			// otherwise the monitor service navigates to it.
			if (System.Windows.Application.Current.MainWindow.IsActive)
			{
				viewNavigationService.Navigate(viewGroupLayoutItem);
			}
			else
			{
				monitorService.NavigateToView(viewGroupLayoutItem);
			}

			return true;
		}

		/// <summary>
		/// Explicit values keep each FunctionId fixed when members are reordered; the sequence
		/// skips 8 and 12, and every member has a descriptor in BuildHotKeyFunctions.
		/// </summary>
		private enum HotkeyFunctionId
		{
			GotoPreset = 0,
			GotoView = 1,
			LiveViewSnapshot = 2,
			LiveViewToggleMute = 3,
			SalvoNext = 4,
			SalvoPrevious = 5,
			SplitViewNext = 6,
			SplitViewPrevious = 7,
			ToggleHold = 9,
			ToggleManualRecording = 10,
			ToggleSplitViewSingleView = 11,
			InstantReplay = 13,
			ZoomIn = 14,
			ZoomOut = 15,
			QuickSearch = 16,
			PanLeft = 17,
			PanRight = 18,
			TiltUp = 19,
			TiltDown = 20,
			RestoreZoom = 21
		}
	}
}
