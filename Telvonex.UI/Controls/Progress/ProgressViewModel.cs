using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.UI.Mvvm;

namespace Telvonex.UI.Controls.Progress
{
    public class ProgressViewModel : ViewModelBase, IProgressViewModel
    {
        private readonly List<KeyValuePair<Type, string>> errorMessages = new List<KeyValuePair<Type, string>>();

        public string Title
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public string Message
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public bool RethrowExceptions { get; set; }

        public bool EnableExceptionHandling { get; set; } = true;

        public bool IsHidden
        {
            get => this.Get<bool>();
            private set => this.Set(value);
        }

        public void AddErrorMessage<TException>(string message) where TException : Exception
        {
            this.errorMessages.Add(new KeyValuePair<Type, string>(typeof(TException), message));
        }

        public void Hide()
        {
            this.IsHidden = true;
        }

        public void Show()
        {
            this.IsHidden = false;
        }

        /// <summary>
        /// The message added last for the exception's type or one of its base types; null when
        /// none fits.
        /// </summary>
        public string FindErrorMessage(Exception exception)
        {
            return this.errorMessages.LastOrDefault(entry => entry.Key.IsInstanceOfType(exception)).Value;
        }
    }
}
