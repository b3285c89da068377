namespace Client.Application.Feedback
{
    using System;
    using System.Windows;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// What callers use of <see cref="ShowFeedbackDialogCommand"/>.
    /// </summary>
    internal interface IShowFeedbackDialogCommand : System.Windows.Input.ICommand
    {

    }
}
