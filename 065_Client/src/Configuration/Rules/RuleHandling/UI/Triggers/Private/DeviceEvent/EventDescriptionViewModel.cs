using System.Collections.Generic;
using System.Linq;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Services.RuleHandling.Events;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.DeviceEvent
{
    public class EventDescriptionViewModel : ViewModelBase
    {
        private readonly EventDescriptionDto dataModel;

        /// <summary>
        /// Wraps the event description; every property reads straight through to it, so a null
        /// description fails on first access.
        /// </summary>
        public EventDescriptionViewModel(EventDescriptionDto eventDescription)
        {
            dataModel = eventDescription;
        }

        /// <summary>Gets the data.</summary>
        public IList<EventItemDescriptionDto> Data
        {
            get
            {
                return ToItemDescriptions(dataModel.Data);
            }
        }

        /// <summary>Gets the name of the event.</summary>
        public string EventName
        {
            get
            {
                return dataModel.NiceName;
            }
        }

        /// <summary>Gets a value indicating whether this instance is a stateful event.</summary>
        public bool IsStateful
        {
            get
            {
                return dataModel.TopicDescription.IsStateful;
            }
        }

        /// <summary>Gets the key.</summary>
        public IList<EventItemDescriptionDto> Key
        {
            get
            {
                return ToItemDescriptions(dataModel.Key);
            }
        }

        /// <summary>Gets the name of the parent.</summary>
        public string ParentName
        {
            get
            {
                return dataModel.ParentNiceName;
            }
        }

        /// <summary>Gets the topic filter.</summary>
        public string TopicFilter
        {
            get
            {
                return dataModel.TopicFilter;
            }
        }

        /// <summary>Gets the source.</summary>
        public IList<EventItemDescriptionDto> Source
        {
            get
            {
                return ToItemDescriptions(dataModel.Source);
            }
        }

        /// <summary>
        /// Gets the name of the subscription filter to be displayed to the user.
        /// </summary>
        public string SubscriptionFilter
        {
            get
            {
                return dataModel.TopicDescription.Name;
            }
        }

        /// <summary>
        /// Gets the topic DTO for internal use.
        /// </summary>
        internal TopicDescriptionDto TopicDescription
        {
            get
            {
                return dataModel.TopicDescription;
            }
        }

        /// <summary>
        /// The description DTO carries its items as simple items (name, type, state flag, legal values); the filter grid
        /// takes them as item descriptions. None is optional.
        /// </summary>
        private static IList<EventItemDescriptionDto> ToItemDescriptions(IList<SimpleItemDto> items)
        {
            return items?.Select(item => new EventItemDescriptionDto(
                new EventItemSignatureDto(item.Name, (EventItemTypeDto)item.SimpleItemType),
                item.NiceName,
                item.IsState,
                item.LegalValues,
                false)).ToList();
        }
    }
}
