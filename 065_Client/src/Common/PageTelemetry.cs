using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using CA.Core.Diagnostics;
using CA.Core.Telemetering;
using CA.Core.Telemetering.Models;
using Telvonex.UI.Mvvm;

namespace Client.Common
{
	/// <summary>
	/// Class responsible for tracking of users UI actions.
	/// </summary>
	public static class PageTelemetry
	{
		/// <summary>
		/// Starts tracking last performed commands. The commands must be based on <see cref="RelayCommand"/> or <see cref="RelayCommandAsync"/> to be recognized.
		/// </summary>
		public static void StartCommandTracking()
		{
			// Unsubscribing first means repeated starts never attach the handlers twice.
			StopCommandTracking();
			RelayCommand.AnyExecuted += OnCommandExecuted;
			RelayCommandAsync.AnyExecuted += OnAsyncCommandExecuted;
		}


		/// <summary>
		/// Stops the last command tracking.
		/// </summary>
		public static void StopCommandTracking()
		{
			RelayCommand.AnyExecuted -= OnCommandExecuted;
			RelayCommandAsync.AnyExecuted -= OnAsyncCommandExecuted;
		}


		/// <summary>
		/// Creates page view entity about closed window
		/// </summary>
		/// <param name="window"></param>
		public static void WindowClosed(Window window)
		{
			Telemetry.PageView(PageCategory.WindowLifetime, GetPath(window.GetType()));
		}


		/// <summary>
		/// Creates page view entity about executed command.
		/// </summary>
		/// <param name="command"></param>
		public static void CommandExecuted(ICommand command)
		{
			Telemetry.PageView(PageCategory.Command, GetPath(command.GetType()));
		}


		private static void OnCommandExecuted(object sender, CommandExecutedEventArgs e)
		{
			// For view model targets the path includes the method name, e.g.
			// "Ns.MyViewModel.Save".
			if (e.Target is ViewModelBase vm)
			{
				Telemetry.PageView(PageCategory.Command, GetPath(vm.GetType(), e.Method));
			}
			else if (e.Target is ICommand command)
			{
				Telemetry.PageView(PageCategory.Command, GetPath(command.GetType()));
			}
			else if (TryReflectMethodName(e.Target, out var path))
			{
				Telemetry.PageView(PageCategory.Command, path);
			}
		}


		/// <summary>
		/// Async commands are only recognized through their public execute field.
		/// </summary>
		private static void OnAsyncCommandExecuted(object sender, CommandExecutedEventArgs e)
		{
			if (TryReflectMethodName(e.Target, out var path))
			{
				Telemetry.PageView(PageCategory.Command, path);
			}
		}


		private static bool TryReflectMethodName(object target, out string value)
		{
			value = null;
			if (target == null)
			{
				return false;
			}

			// Reads a public instance field named execute; targets without it are not logged.
			var fieldInfo = target.GetType().GetField("execute", BindingFlags.Public | BindingFlags.Instance);
			var action = fieldInfo?.GetValue(target) as Delegate;
			// Names starting with "<>" are compiler-generated closure classes, whose names mean
			// nothing in telemetry, so they are skipped.
			if (action != null && !action.Method.ReflectedType.Name.StartsWith("<>", StringComparison.Ordinal))
			{
				value = GetPath(action.Method.ReflectedType, action.Method);
				return true;
			}

			return false;
		}

		private static string GetPath(Type declaringType, MethodBase method = null)
		{
			if (method == null)
			{
				return TrimGenericName(declaringType);
			}

			// Methods named after a constructor give no useful action name, so only the type is
			// reported.
			if (method.Name.StartsWith("<.ctor>", StringComparison.Ordinal))
			{
				return TrimGenericName(declaringType);
			}

			return TrimGenericName(declaringType) + "." + method.Name;
		}

		/// <summary>
		/// Drops the generic arity, e.g. "Ns.List`1" becomes "Ns.List"; FullName can be null for
		/// open generic parameters.
		/// </summary>
		private static string TrimGenericName(Type type)
		{
			if (type.IsGenericType)
			{
				int idx = type.FullName.IndexOf('`');
				return type.FullName.Remove(idx);
			}

			return type.FullName;
		}
	}
}
