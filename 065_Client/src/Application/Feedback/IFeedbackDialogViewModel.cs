namespace Client.Application.Feedback
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;
    using CA.Core.Net;
    using CA.Core.Telemetering;
    using Client.Common.Telemetering;
    using Client.Properties;

    /// <summary>
    /// What callers use of <see cref="FeedbackDialogViewModel"/>.
    /// </summary>
    public interface IFeedbackDialogViewModel : IDialogViewModelBase
    {
        bool SatisfactionSad { get; set; }

        bool SatisfactionHappy { get; set; }

        string FeedbackMessage { get; set; }

        string NbrCharactersLeft { get; set; }

        bool ReadyToSend { get; }

        int SatisfactionLevel { get; }
    }
}
