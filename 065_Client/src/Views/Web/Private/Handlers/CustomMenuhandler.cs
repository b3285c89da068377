/*
 * Replaces the Chromium browser's native context menu with a WPF ContextMenu. CEF calls these
 * handler methods outside the WPF thread. RunContextMenu first copies CEF's menu model into
 * label/command/enabled tuples, then builds the menu on the control's dispatcher, where each item
 * runs the matching browser action through a RelayCommand. Closing the WPF menu cancels CEF's menu
 * callback, and OnContextMenuDismissed clears the control's ContextMenu. OnContextMenuCommand
 * reports every command as handled, so CEF runs none itself.
 */
namespace Client.Views.Web.Private.Handlers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;
    using Telvonex.UI.Mvvm;
    using CefSharp;
    using CefSharp.Wpf;

    public class CustomMenuhandler : ICustomMenuhandler
    {
        /// <summary>
        /// Leaves CEF's menu model as built, so the WPF menu mirrors CEF's default entries.
        /// </summary>
        public void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
        {
        }

        /// <summary>
        /// Returning true marks the command as handled, so CEF performs no default action; actions
        /// come only from the WPF items' commands.
        /// </summary>
        public bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
        {
            return true;
        }

        public void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame)
        {
            // Only a WPF ChromiumWebBrowser has a Dispatcher and a ContextMenu to clear; other
            // hosts are left alone.
            if (!(browserControl is ChromiumWebBrowser control))
            {
                return;
            }

            // ContextMenu is a WPF property, so it is changed on the control's dispatcher thread
            // rather than on the CEF thread that calls this method.
            control.Dispatcher.Invoke(() => { control.ContextMenu = null; });
        }

        /// <summary>
        /// Returning true tells CEF the menu is handled here, so CEF shows no native menu. For a
        /// browser that is not a ChromiumWebBrowser this means no menu appears at all.
        /// </summary>
        public bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
        {
            if (!(browserControl is ChromiumWebBrowser control))
            {
                return true;
            }

            // ToList reads the lazy model enumeration here, on the calling thread. Without it, the
            // model would be read inside the dispatcher lambda on the WPF thread.
            var menuItems = GetCommandIdTuples(model).ToList();
            control.Dispatcher.Invoke(() =>
                                      {
                                          var menu = new ContextMenu { IsOpen = true };
                                          // A local function so it can unsubscribe itself. When
                                          // the menu closes, Cancel tells CEF the menu run is
                                          // over. The IsDisposed check skips a callback that has
                                          // already been released.
                                          void OnMenuClosed(object s, System.Windows.RoutedEventArgs e)
                                          {
                                              menu.Closed -= OnMenuClosed;
                                              if (!callback.IsDisposed)
                                              {
                                                  callback.Cancel();
                                              }
                                          }

                                          menu.Closed += OnMenuClosed;
                                          AddMenuItems(browser, parameters, menuItems, menu);
                                          // Attaches the menu to the browser control;
                                          // OnContextMenuDismissed sets this back to null.
                                          control.ContextMenu = menu;
                                      });

            return true;
        }

        private static void AddMenuItems(IBrowser browser, IContextMenuParams parameters, IEnumerable<Tuple<string, CefMenuCommand, bool>> menuItems, ItemsControl menu)
        {
            foreach (var menuItem in menuItems)
            {
                // CEF labels mark the access key with "&", WPF with "_", so "&Back" becomes
                // "_Back" and B stays the access key.
                var header = menuItem.Item1.Replace("&", "_");
                var commandId = menuItem.Item2;
                var isEnabled = menuItem.Item3;

                // A CEF separator comes as command NotFound with a blank label. An entry that has
                // NotFound but a real label still becomes a normal menu item.
                if (commandId == CefMenuCommand.NotFound && string.IsNullOrWhiteSpace(header))
                {
                    menu.Items.Add(new Separator());
                    continue;
                }

                menu.Items.Add(CreateMenuItem(browser, parameters, header, commandId, isEnabled));
            }
        }

        private static MenuItem CreateMenuItem(IBrowser browser, IContextMenuParams parameters, string header, CefMenuCommand commandId, bool enabled)
        {
            // Each item's RelayCommand captures its commandId and dispatches it to the browser;
            // ids not listed in the switch do nothing when clicked. Editing commands act on the
            // focused frame, while navigation, stop and reload act on the browser.
            return new MenuItem
                   {
                       Header = header,
                       IsEnabled = enabled,
                       Command = new RelayCommand(() =>
                                                  {
                                                      switch (commandId)
                                                      {
                                                          case CefMenuCommand.Back:
                                                              browser.GoBack();
                                                              return;
                                                          case CefMenuCommand.Forward:
                                                              browser.GoForward();
                                                              return;
                                                          case CefMenuCommand.Cut:
                                                              browser.FocusedFrame.Cut();
                                                              return;
                                                          case CefMenuCommand.Copy:
                                                              browser.FocusedFrame.Copy();
                                                              return;
                                                          case CefMenuCommand.Paste:
                                                              browser.FocusedFrame.Paste();
                                                              return;
                                                          case CefMenuCommand.Delete:
                                                              browser.FocusedFrame.Delete();
                                                              return;
                                                          case CefMenuCommand.Print:
                                                              browser.GetHost()
                                                                     .Print();
                                                              return;
                                                          case CefMenuCommand.ViewSource:
                                                              browser.FocusedFrame.ViewSource();
                                                              return;
                                                          case CefMenuCommand.Undo:
                                                              browser.FocusedFrame.Undo();
                                                              return;
                                                          case CefMenuCommand.Redo:
                                                              browser.FocusedFrame.Redo();
                                                              return;

                                                          case CefMenuCommand.StopLoad:
                                                              browser.StopLoad();
                                                              return;
                                                          case CefMenuCommand.SelectAll:
                                                              browser.FocusedFrame.SelectAll();
                                                              return;
                                                          // Searches forward for the right-clicked selection,
                                                          // case-insensitively, as a new search rather than
                                                          // find-next, using identifier 0.
                                                          case CefMenuCommand.Find:
                                                              browser.GetHost()
                                                                     .Find(0, parameters.SelectionText, true, false, false);
                                                              return;
                                                          case CefMenuCommand.Reload:
                                                              browser.Reload();
                                                              return;
                                                          // Reload(true) reloads while bypassing the cache,
                                                          // unlike plain Reload above.
                                                          case CefMenuCommand.ReloadNoCache:
                                                              browser.Reload(true);
                                                              return;
                                                      }
                                                  })
                   };
        }

        /// <summary>
        /// Lazily yields each model entry in index order as (label, command id, enabled); the model
        /// is read only while the sequence is being enumerated.
        /// </summary>
        private static IEnumerable<Tuple<string, CefMenuCommand, bool>> GetCommandIdTuples(IMenuModel model)
        {
            for (var i = 0; i < model.Count; i++)
            {
                var label = model.GetLabelAt(i);
                var commandId = model.GetCommandIdAt(i);
                var isEnabled = model.IsEnabledAt(i);
                yield return new Tuple<string, CefMenuCommand, bool>(label, commandId, isEnabled);
            }
        }
    }
}
