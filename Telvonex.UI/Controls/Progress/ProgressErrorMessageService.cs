using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.DependencyInjection;

namespace Telvonex.UI.Controls.Progress
{
    [SingleInstance]
    public class ProgressErrorMessageService : IProgressErrorMessageService
    {
        private readonly List<KeyValuePair<Type, string>> errorMessages = new List<KeyValuePair<Type, string>>();

        public void AddErrorMessage<TException>(string message) where TException : Exception
        {
            lock (this.errorMessages)
            {
                this.errorMessages.Add(new KeyValuePair<Type, string>(typeof(TException), message));
            }
        }

        public string FindErrorMessage(Exception exception)
        {
            lock (this.errorMessages)
            {
                return this.errorMessages.LastOrDefault(entry => entry.Key.IsInstanceOfType(exception)).Value;
            }
        }
    }
}
