using Telvonex.ClientCommunication.Servers;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using System.Windows;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
    /// <summary>
    /// Represents a rule action that sends an email.
    /// </summary>
    public class EmailActionDO : ActionDO
    {
        /// <summary>
        /// Identifies the <see cref="SnapshotFromCameras"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SnapshotFromCamerasProperty =
            DependencyProperty.Register(
            "SnapshotFromCameras",
            typeof(ObservableCollection<int>),
            typeof(EmailActionDO));

        /// <summary>
        /// Identifies the <see cref="Message"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(EmailActionDO));

        /// <summary>
        /// Identifies the <see cref="Subject"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SubjectProperty =
            DependencyProperty.Register("Subject", typeof(string), typeof(EmailActionDO));

        /// <summary>
        /// Identifies the <see cref="Recipients"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty RecipientsProperty =
            DependencyProperty.Register(
            "Recipients",
            typeof(ObservableCollection<RecipientDO>),
            typeof(EmailActionDO));

        #region Constructor(s)

        /// <summary>
        /// Initializes a new instance of the <see cref="EmailActionDO"/> class.
        /// </summary>
        /// <param name="id">The id of the email action.</param>
        /// <param name="version">The version of the email action.</param>
        /// <param name="serverId">The id of the server that the email action is located.</param>
        public EmailActionDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, ActionType.Email)
        {
            // The dependency properties are registered without default metadata, so they default
            // to null. Each instance gets its own collections, so Clone and the converter can Add
            // without checking.
            Recipients = new ObservableCollection<RecipientDO>();
            SnapshotFromCameras = new ObservableCollection<int>();

        }

        /// <summary>
        /// Unlike the public constructor, this leaves Recipients and SnapshotFromCameras null and
        /// uses ServerId.Empty.
        /// </summary>
        private EmailActionDO()
            : base(null, null, ServerId.Empty, ActionType.Email)
        {
        }

        #endregion

        /// <summary>
        /// Gets or sets a list of all snapshots that will be added to the Email.
        /// </summary>
        public ObservableCollection<int> SnapshotFromCameras
        {
            [DebuggerStepThrough, ExcludeFromCodeCoverage]
            get { return (ObservableCollection<int>)GetValue(SnapshotFromCamerasProperty); }
            [DebuggerStepThrough, ExcludeFromCodeCoverage]
            set { SetValue(SnapshotFromCamerasProperty, value); }
        }

        /// <summary>
        /// Gets or sets the time span to wait before sending another email.
        /// </summary>
        public TimeSpan TimeBetweenEmail { get; set; }


        /// <summary>
        /// Gets or sets the message of the email.
        /// </summary>
        public string Message
        {
            [DebuggerStepThrough, ExcludeFromCodeCoverage]
            get { return (string)GetValue(MessageProperty); }
            [DebuggerStepThrough, ExcludeFromCodeCoverage]
            set { SetValue(MessageProperty, value); }
        }

        /// <summary>
        /// Gets or sets the subject of the email.
        /// </summary>
        public string Subject
        {
            [DebuggerStepThrough, ExcludeFromCodeCoverage]
            get { return (string)GetValue(SubjectProperty); }
            [DebuggerStepThrough, ExcludeFromCodeCoverage]
            set { SetValue(SubjectProperty, value); }
        }

        /// <summary>
        /// Gets or sets an ObservableCollection of the recipients of the email.
        /// </summary>
        public ObservableCollection<RecipientDO> Recipients
        {
            [DebuggerStepThrough, ExcludeFromCodeCoverage]
            get { return (ObservableCollection<RecipientDO>)GetValue(RecipientsProperty); }
            [DebuggerStepThrough, ExcludeFromCodeCoverage]
            private set { SetValue(RecipientsProperty, value); }
        }

        /// <summary>
        /// Gets the description of the rule.
        /// </summary>
        public override string Description
        {
            get
            {
                var recipientsSb = new StringBuilder();
                // The separator is appended after every address and the last one is trimmed off.
                // For example, "a@x; b@x; " becomes "a@x; b@x". With no recipients the length is
                // 0, nothing is removed, and the list is empty.
                var separator = "; ";
                foreach (var recipient in Recipients)
                {
                    recipientsSb.Append(recipient.Address + separator);
                }
                if (recipientsSb.Length >= separator.Length)
                {
                    recipientsSb.Remove(recipientsSb.Length - separator.Length, separator.Length);
                }

                var descriptionToReturn = string.Empty;
                // SnapshotFromCameras has a public setter and may be null, so it is checked here.
                // Recipients is not checked.
                if (SnapshotFromCameras != null && SnapshotFromCameras.Count > 0)
                {
                    descriptionToReturn = string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.EmailActionDO_Description_WithSnapshot,
                        Subject, recipientsSb.ToString());
                }
                else
                {
                    descriptionToReturn = string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.EmailActionDO_Description,
                        Subject, recipientsSb.ToString());
                }
                return descriptionToReturn;
            }
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "We are not interested in validating the arguments of this method, we only care of overwritting the default behaviour of Clone.")]
        public override object Clone()
        {
            // The Recipients collection assigned here replaces the one the constructor made.
            // Recipients are cloned one by one, while snapshot camera ids are ints and are copied
            // by value.
            var emailActionDO = new EmailActionDO(Id, Version, ServerId) { Subject = Subject, Message = Message, TimeBetweenEmail = TimeBetweenEmail, Recipients = new ObservableCollection<RecipientDO>() };
            foreach (var recipientDO in Recipients)
            {
                emailActionDO.Recipients.Add(recipientDO.Clone() as RecipientDO);
            }

            foreach (var snapshot in SnapshotFromCameras)
            {
                emailActionDO.SnapshotFromCameras.Add(snapshot);
            }

            return emailActionDO;
        }
    }
}
