/*
 * Base for the log-on commands. CanExecute defaults to true, and CanExecuteChanged hooks WPF's
 * CommandManager.RequerySuggested, so WPF requeries command state on its own.
 */
using System;
using System.Windows.Input;

namespace Client.Application.LogOn.Private.Commands
{
	internal abstract class CommandBase : ICommand
	{
		public event EventHandler CanExecuteChanged
		{
			add => CommandManager.RequerySuggested += value;
			remove => CommandManager.RequerySuggested -= value;
		}

		public virtual bool CanExecute(object parameter) => true;

		public abstract void Execute(object parameter);
	}
}
