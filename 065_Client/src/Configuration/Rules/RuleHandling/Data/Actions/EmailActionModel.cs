/*
 * Holds the settings of a send-email rule action (subject, message, recipients, cameras to take
 * snapshots from, the attach flag and the time between emails) and turns them into a display
 * description. Most values are kept in the base class's Get/Set store, while TimeBetweenEmail is a
 * plain auto-property. The public constructor creates empty recipient and camera collections.
 * Clone and Copy rebuild both collections item by item into a new instance: Clone keeps Id and
 * Version, and Copy clears them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm.ConcurrentCollection;

namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
    /// <summary>
    /// Both constructors fix the action type to SendEmail, so every instance carries that type.
    /// </summary>
    public class EmailActionModel : ActionModel
    {
        public EmailActionModel(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, WindowsClientApi.Services.RuleHandling.Actions.ActionType.SendEmail)
        {
            // Description, Clone and Copy enumerate Recipients without a null check, so the
            // collection must exist before they run.
            Recipients = new ConcurrentObservableCollection<RecipientModel>();
            SnapshotFromCameras = new ConcurrentObservableCollection<int>();
        }

        /// <summary>
        /// Creates a model with no id, version or server, and leaves Recipients and
        /// SnapshotFromCameras unset.
        /// </summary>
        private EmailActionModel()
            : base(null, null, ServerId.Empty, WindowsClientApi.Services.RuleHandling.Actions.ActionType.SendEmail)
        {
        }

        public ConcurrentObservableCollection<int> SnapshotFromCameras
        {
            get { return Get<ConcurrentObservableCollection<int>>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Stored as an ordinary auto-property rather than through Get/Set, unlike the other values
        /// in this class.
        /// </summary>
        public TimeSpan TimeBetweenEmail { get; set; }

        public string Message
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string Subject
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public bool DoAttachTriggerData
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public ConcurrentObservableCollection<RecipientModel> Recipients
        {
            get { return Get<ConcurrentObservableCollection<RecipientModel>>(); }
            set { Set(value); }
        }

        public override string Description
        {
            get
            {
                //Building recipient list
                var recipientListBuilder = new StringBuilder();
                // Each address is followed by the separator, and the trailing separator is trimmed
                // afterwards: addresses a and b give "a; b; " and then "a; b".
                const string separator = "; ";
                foreach (var recipient in Recipients)
                {
                    recipientListBuilder.Append(recipient.Address + separator);
                }
                // With no recipients the builder is empty and shorter than the separator, so
                // nothing is removed and the list is an empty string.
                if (recipientListBuilder.Length >= separator.Length)
                {
                    recipientListBuilder.Remove(recipientListBuilder.Length - separator.Length, separator.Length);
                }

                var description = string.Empty;

                // A non-null, non-empty camera list selects the resource text that mentions a
                // snapshot. Both texts take Subject and then the joined recipient list as their
                // arguments.
                if (SnapshotFromCameras != null && SnapshotFromCameras.Count() > 0)
                {
                    description = string.Format(CultureInfo.CurrentCulture,
                                              global::Client.Properties.Resources.EmailActionDO_Description_WithSnapshot, Subject,
                                              recipientListBuilder.ToString());
                }
                else
                {
                    description = string.Format(CultureInfo.CurrentCulture,
                                              global::Client.Properties.Resources.EmailActionDO_Description, Subject,
                                              recipientListBuilder.ToString());
                }

                return description;
            }
        }

        public override bool IsValid
        {
            get { return true; }
        }

        public override object Clone()
        {
            // Clone keeps Id and Version. The new Recipients collection replaces the one the
            // constructor made, and each recipient is cloned into a new RecipientModel, so the two
            // models share no recipient objects.
            var clonedModel = new EmailActionModel(Id, Version, ServerId)
            {
                Subject = Subject,
                Message = Message,
                DoAttachTriggerData = DoAttachTriggerData,
                TimeBetweenEmail = TimeBetweenEmail,
                Recipients = new ConcurrentObservableCollection<RecipientModel>()
            };

            foreach (var recipient in Recipients)
            {
                clonedModel.Recipients.Add(recipient.Clone() as RecipientModel);
            }

            // Camera ids are ints, so adding them copies the values into the collection the
            // constructor created.
            foreach (var cameraId in SnapshotFromCameras)
            {
                clonedModel.SnapshotFromCameras.Add(cameraId);
            }
            return clonedModel;
        }

        public override object Copy()
        {
            // Copy passes null Id and Version and uses each recipient's Copy, which also gives
            // every recipient a null Id and Version.
            var clonedModel = new EmailActionModel(null, null, ServerId)
            {
                Subject = Subject,
                Message = Message,
                DoAttachTriggerData = DoAttachTriggerData,
                TimeBetweenEmail = TimeBetweenEmail,
                Recipients = new ConcurrentObservableCollection<RecipientModel>()
            };

            foreach (var recipient in Recipients)
            {
                clonedModel.Recipients.Add(recipient.Copy() as RecipientModel);
            }

            foreach (var cameraId in SnapshotFromCameras)
            {
                clonedModel.SnapshotFromCameras.Add(cameraId);
            }
            return clonedModel;
        }

    }
}
