/*
 * Wraps IViewService.ShowMessageBox overloads so that each message box shown through them reports
 * its result as telemetry under a caller-supplied dialog name. Each overload forwards its
 * arguments to the ShowMessageBox overload with the same shape: a view model host, a window or
 * neither, plus an optional default result and optional action and cancel texts. It then sends the
 * returned MessageBoxResult with SendViewServiceResultTelemetry and returns that same value.
 * Telemetry is sent only after ShowMessageBox returns, so it records the answer the box returned;
 * if ShowMessageBox throws, nothing is sent.
 */
using System.Windows;
using Telvonex.UI.Mvvm;

namespace Client.Common.Telemetering
{
    public static class TelemetryViewServiceExtensions
    {
        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService, IViewModelBase hostViewModel, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, string dialogTelemetryName)
        {
            // The default result is forwarded as given; the telemetry records the result actually
            // returned, which may differ from it.
            var messageBoxResult = viewService.ShowMessageBox(hostViewModel, messageBoxText, caption, button, icon, defaultResult);
            UserInteractionTelemetry.SendViewServiceResultTelemetry(messageBoxResult, dialogTelemetryName);
            return messageBoxResult;
        }

        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService, IViewModelBase hostViewModel, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, string dialogTelemetryName)
        {
            // Host-view-model form without a default result.
            var messageBoxResult = viewService.ShowMessageBox(hostViewModel, messageBoxText, caption, button, icon);
            UserInteractionTelemetry.SendViewServiceResultTelemetry(messageBoxResult, dialogTelemetryName);
            return messageBoxResult;
        }

        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, string dialogTelemetryName)
        {
            // Form with no host or owner.
            var messageBoxResult = viewService.ShowMessageBox(messageBoxText, caption, button, icon);
            UserInteractionTelemetry.SendViewServiceResultTelemetry(messageBoxResult, dialogTelemetryName);
            return messageBoxResult;
        }

        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, string dialogTelemetryName)
        {
            var messageBoxResult = viewService.ShowMessageBox(messageBoxText, caption, button, icon, defaultResult);
            UserInteractionTelemetry.SendViewServiceResultTelemetry(messageBoxResult, dialogTelemetryName);
            return messageBoxResult;
        }

        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, string actionText, string cancelText, string dialogTelemetryName)
        {
            // The custom action and cancel texts only change what ShowMessageBox receives; the
            // telemetry still sees just the MessageBoxResult.
            var messageBoxResult = viewService.ShowMessageBox(messageBoxText, caption, button, icon, actionText, cancelText);
            UserInteractionTelemetry.SendViewServiceResultTelemetry(messageBoxResult, dialogTelemetryName);
            return messageBoxResult;
        }

        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, string actionText, string cancelText, string dialogTelemetryName)
        {
            // Combines a default result with custom button texts and no host.
            var messageBoxResult = viewService.ShowMessageBox(messageBoxText, caption, button, icon, defaultResult, actionText, cancelText);
            UserInteractionTelemetry.SendViewServiceResultTelemetry(messageBoxResult, dialogTelemetryName);
            return messageBoxResult;
        }

        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService, IViewModelBase hostViewModel, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, string actionText, string cancelText, string dialogTelemetryName)
        {
            // Host-view-model form with custom button texts.
            var messageBoxResult = viewService.ShowMessageBox(hostViewModel, messageBoxText, caption, button, icon, actionText, cancelText);
            UserInteractionTelemetry.SendViewServiceResultTelemetry(messageBoxResult, dialogTelemetryName);
            return messageBoxResult;
        }

        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService, IViewModelBase hostViewModel, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, string actionText, string cancelText, string dialogTelemetryName)
        {
            // Host-view-model form with a default result and custom button texts.
            var messageBoxResult = viewService.ShowMessageBox(hostViewModel, messageBoxText, caption, button, icon, defaultResult, actionText, cancelText);
            UserInteractionTelemetry.SendViewServiceResultTelemetry(messageBoxResult, dialogTelemetryName);
            return messageBoxResult;
        }

        /// <summary>
        /// A call that omits actionText and cancelText matches both this overload and the later
        /// Window overload without them. C# prefers the candidate needing no default arguments, so
        /// such calls reach that later overload, not this one.
        /// </summary>
        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService, Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, string dialogTelemetryName, string actionText = null, string cancelText = null)
        {
            var messageBoxResult = viewService.ShowMessageBox(owner, messageBoxText, caption, button, icon, actionText, cancelText);
            UserInteractionTelemetry.SendViewServiceResultTelemetry(messageBoxResult, dialogTelemetryName);
            return messageBoxResult;
        }

        /// <summary>
        /// The same preference applies here: calls without the button texts bind to the later
        /// Window overload that takes a default result.
        /// </summary>
        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService, Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, string dialogTelemetryName, string actionText = null, string cancelText = null)
        {
            var messageBoxResult = viewService.ShowMessageBox(owner, messageBoxText, caption, button, icon, defaultResult, actionText, cancelText);
            UserInteractionTelemetry.SendViewServiceResultTelemetry(messageBoxResult, dialogTelemetryName);
            return messageBoxResult;
        }

        /// <summary>
        /// Despite its name, hostViewModel is a Window and is passed as the first ShowMessageBox
        /// argument, the same position as owner in the overloads above.
        /// </summary>
        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService, Window hostViewModel, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, string dialogTelemetryName)
        {
            var messageBoxResult = viewService.ShowMessageBox(hostViewModel, messageBoxText, caption, button, icon);
            UserInteractionTelemetry.SendViewServiceResultTelemetry(messageBoxResult, dialogTelemetryName);
            return messageBoxResult;
        }

        /// <summary>
        /// Window form with a default result and no button texts. As in every overload here, the
        /// result is reported and then returned unchanged.
        /// </summary>
        public static MessageBoxResult ShowMessageBoxWithTelemetry(this IViewService viewService, Window hostViewModel, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, string dialogTelemetryName)
        {
            var messageBoxResult = viewService.ShowMessageBox(hostViewModel, messageBoxText, caption, button, icon, defaultResult);
            UserInteractionTelemetry.SendViewServiceResultTelemetry(messageBoxResult, dialogTelemetryName);
            return messageBoxResult;
        }
    }
}
