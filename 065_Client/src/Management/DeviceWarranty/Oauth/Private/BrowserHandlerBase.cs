/*
 * Base for strategies that open a URL in a browser. Each subclass reports whether it opened the
 * page and which return-page settings suit it, and may override Finish to clean up after the
 * login. The two helpers let a subclass record the desktop's main-window handles before a launch
 * and later find the processes whose windows are new.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace Client.Management.DeviceWarranty.Oauth.Private
{
    internal abstract class BrowserHandlerBase
    {
        public abstract ReturnHtmlSettings ReturnHtmlSettings { get; }

        public abstract Task<bool> TryOpenAsync(string url);

        public virtual void Finish()
        {
        }

        /// <summary>
        /// A handle of 0 means the process has no main window. Processes that have exited or cannot
        /// be queried also count as 0, and all zeros are dropped from the sorted list.
        /// </summary>
        protected static List<long> GetAllNonEmptyMainWindowHandles() => Process.GetProcesses()
            .Select(p =>
                {
                    try
                    {
                        return p.MainWindowHandle.ToInt64();
                    }
                    catch (System.InvalidOperationException)
                    {
                        return 0L;
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                        return 0L;
                    }
                })
          .Where(p => p != 0L)
          .OrderBy(p => p)
          .ToList();

        /// <summary>
        /// Returns processes whose nonzero main-window handle is absent from the list taken
        /// earlier. Contains searches linearly, so the sort above does not speed up this lookup.
        /// </summary>
        protected static List<Process> GetProcessesWithNonEmptyMainWindowHandles(List<long> mainWindowHandlesToExclude) => Process.GetProcesses()
            .Where(p =>
            {
                long mainWindowHandle;
                try
                {
                    mainWindowHandle = p.MainWindowHandle.ToInt64();
                }
                catch (System.InvalidOperationException)
                {
                    mainWindowHandle = 0L;
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    mainWindowHandle = 0L;
                }

                return (mainWindowHandle != 0L) && (!mainWindowHandlesToExclude.Contains(mainWindowHandle));
            })
            .ToList();
    }
}
