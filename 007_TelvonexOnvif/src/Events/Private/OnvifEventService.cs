/*
 * Sends ONVIF event requests to a device through three service wrappers and turns the answers into
 * library types. Property queries and subscription creation go to the event service address that
 * the URL service resolves for the device. Renew, pull, synchronization point and unsubscribe go
 * to the endpoint address and reference parameters stored in the EventSubscription that creation
 * returned, so a subscription must be created before those calls. Typed SOAP faults wrapped in
 * OnvifResponseException are rethrown as dedicated exceptions; any other failure propagates
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Onvif.Api;
using Telvonex.Onvif.Api.EventServices;
using Telvonex.Onvif.Api.WSBaseNotificationServices;
using Telvonex.Onvif.Common.ServiceCommunication;
using Telvonex.Onvif.Devices;
using Telvonex.Onvif.Events.Properties;

namespace Telvonex.Onvif.Events.Private
{
    internal class OnvifEventService : IOnvifEventService
    {
        private readonly IOnvifService<EventPortType> onvifEventService;
        private readonly IOnvifService<PullPointSubscription> pullPointService;
        private readonly IOnvifService<SubscriptionManager> onvifSubscriptionManagerService;

        private readonly IOnvifUrlService onvifUrlService;

        /// <summary>
        /// Both provider functions receive this encoding in the constructor, so the event and
        /// pull-point wrappers are created once with SOAP 1.2 and WS-Addressing 1.0. The
        /// subscription manager wrapper is used as it is passed in.
        /// </summary>
        private readonly MessageEncodingVersion messageEncodingVersion = MessageEncodingVersion.Soap12WsAddressing10;
        public OnvifEventService(Func<MessageEncodingVersion, IOnvifService<EventPortType>> eventServiceProvider,
                                 Func<MessageEncodingVersion, IOnvifService<PullPointSubscription>> pullPointServiceProvider,
                                 IOnvifUrlService onvifUrlService,
                                 IOnvifService<SubscriptionManager> onvifSubscriptionManagerService)
        {
            this.onvifEventService = eventServiceProvider(messageEncodingVersion);
            this.pullPointService = pullPointServiceProvider(messageEncodingVersion);
            this.onvifUrlService = onvifUrlService;
            this.onvifSubscriptionManagerService = onvifSubscriptionManagerService;
        }

        public async Task<IReadOnlyList<EventProperty>> GetEventPropertiesAsync(OnvifDevice onvifDevice, CancellationToken ct)
        {
            // Fetches the raw topic set and hands it to EventDataFactory, which keeps only topics
            // with message descriptions.
            IReadOnlyList<XmlElement> xmlEventProperties = await GetXmlEventPropertiesAsync(onvifDevice, ct);

            return EventDataFactory.ToEventProperties(xmlEventProperties);
        }

        public async Task<IReadOnlyList<XmlElement>> GetXmlEventPropertiesAsync(OnvifDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            // The service URL is awaited before CallAsync starts, because it is an argument. A
            // null response, topic set or element array leads to the empty-list branch below.
            XmlElement[] elements = (await onvifEventService.CallAsync(device, service =>
            {
                Log.Debug("GetEventProperties {0}", device);

                GetEventPropertiesRequest request = new GetEventPropertiesRequest();

                return service.GetEventProperties(request);

            }, await GetServiceUrlAsync(device, ct), ct))?.TopicSet?.Any;

            if (elements == null)
            {
                Log.Warn("Event properties response did not contain desirable data");
                // Missing data is logged and reported as an empty list rather than an error, so
                // callers see no properties.
                return new List<XmlElement>();
            }

            return elements;
        }

        public async Task<EventSubscription> CreateEventSubscriptionAsync(OnvifDevice device, EventSubscriptionFilter filter, string initialTerminationTime, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            Parameter.RequiresNotNull(filter);

            // Arguments are checked here; the call itself and the fault translation happen in
            // InternalCreateEventSubscriptionAsync.
            EventSubscription eventSubscription = await InternalCreateEventSubscriptionAsync(device, filter, initialTerminationTime, ct);

            return eventSubscription;

        }

        public async Task RenewEventSubscriptionAsync(EventSubscription eventSubscription, string terminationTime, CancellationToken ct)
        {
            Parameter.RequiresNotNull(eventSubscription);

            OnvifDevice device = eventSubscription.Device;
            EndpointReference endpoint = eventSubscription.EndpointReference;

            // Renew and unsubscribe use the subscription manager wrapper, addressed by the
            // subscription's endpoint. terminationTime is passed through as text without parsing.
            await onvifSubscriptionManagerService.CallAsync(device, service =>
            {
                Log.Debug("Renew {0} with termination time {1}", device, terminationTime);
                Renew renew = new Renew
                {
                    TerminationTime = terminationTime
                };
                service.Renew(new RenewRequest(renew));
            }, endpoint.EndpointAddress, endpoint.ReferenceParameters, ct);
        }

        public async Task<PullMessagesResult> PullMessagesAsync(EventSubscription eventSubscription, string timeout, int messageLimit, CancellationToken ct)
        {
            Parameter.RequiresNotNull(eventSubscription);

            OnvifDevice device = eventSubscription.Device;
            EndpointReference endpoint = eventSubscription.EndpointReference;

            // timeout is an XML duration, used as text in the request and, once parsed, for the
            // call limit.
            PullMessagesRequest pullMessagesRequest = PullMessageHelper.CreatePullMessagesRequest(timeout, messageLimit);

            // An invalid duration string makes XmlConvert throw a FormatException before any
            // request is sent.
            TimeSpan timeoutTimeSpan = XmlConvert.ToTimeSpan(timeout);
            // The call limit is twice the pull timeout, so PT10S gives 20 seconds, which leaves
            // room for the device to hold the request open for the full timeout before it answers.
            TimeSpan maxTimeout = TimeSpan.FromTicks(timeoutTimeSpan.Ticks * 2);

            PullMessagesResponse pullMessagesResponse;
            try
            {
                pullMessagesResponse = await pullPointService.CallAsync(device, service =>
                    {
                        Log.Debug("PullMessages {0}", device);
                        return service.PullMessages(pullMessagesRequest);
                    }, endpoint.EndpointAddress, endpoint.ReferenceParameters, maxTimeout, ct);
            }
            catch (OnvifResponseException onvifResponseException)
            {
                // Turns a typed PullMessages fault into PullMessagesFaultResponseException. For
                // any other inner exception the helper returns, and the bare throw rethrows the
                // original with its stack trace.
                ThrowIfPullMessageFault(onvifResponseException);
                throw;
            }
            return PullMessageHelper.ToRetrieveEventsResult(pullMessagesResponse);
        }

        public async Task SetSynchronizationPointAsync(EventSubscription eventSubscription, CancellationToken ct)
        {
            Parameter.RequiresNotNull(eventSubscription);

            OnvifDevice device = eventSubscription.Device;
            EndpointReference endpoint = eventSubscription.EndpointReference;

            // Uses the pull-point wrapper at the subscription's own endpoint, like
            // PullMessagesAsync.
            await pullPointService.CallAsync(device, service =>
            {
                Log.Debug("SetSynchronizationPoint {0}", device);
                service.SetSynchronizationPoint();
            }, endpoint.EndpointAddress, endpoint.ReferenceParameters, ct);
        }

        public async Task UnsubscribeAsync(EventSubscription eventSubscription, CancellationToken ct)
        {
            Parameter.RequiresNotNull(eventSubscription);

            OnvifDevice device = eventSubscription.Device;
            EndpointReference endpoint = eventSubscription.EndpointReference;

            await onvifSubscriptionManagerService.CallAsync(device, service =>
            {
                Log.Debug("Unsubscribe {0}", device);
                service.Unsubscribe(new UnsubscribeRequest(new Unsubscribe()));
            }, endpoint.EndpointAddress, endpoint.ReferenceParameters, ct);
        }

        private async Task<EventSubscription> InternalCreateEventSubscriptionAsync(OnvifDevice device, EventSubscriptionFilter filter,
                                                                                   string initialTerminationTime, CancellationToken ct)
        {
            // Two optional request values are left null. initialTerminationTime may also be null,
            // and the log then shows the text null.
            CreatePullPointSubscriptionRequest request =
                PullPointSubscriptionHelper.CreatePullPointSubscriptionRequest(filter, initialTerminationTime, null, null);

            CreatePullPointSubscriptionResponse createPullPointSubscriptionResponse = null;
            try
            {
                createPullPointSubscriptionResponse = await onvifEventService.CallAsync(device, service =>
                {
                    Log.Debug("CreatePullPointSubscription {0}, {1} with termination time {2}", device, PullPointSubscriptionHelper.ToTopicFilter(filter.TopicFilters), initialTerminationTime ?? "null");
                    return service.CreatePullPointSubscription(request);
                }, await GetServiceUrlAsync(device, ct), ct);
                Log.Debug("Subscription created. Device time:{0},  Termination time:{1}",
                          createPullPointSubscriptionResponse.CurrentTime, createPullPointSubscriptionResponse.TerminationTime);
            }
            catch (OnvifResponseException onvifResponseException)
            {
                // A device that rejects the requested termination time surfaces as
                // UnacceptableInitialTerminationTimeFaultException; other faults are rethrown
                // unchanged.
                ThrowIfUnacceptableInitialTerminationTimeFault(onvifResponseException);
                throw;
            }
            // A response without a subscription reference gives no address for later pull, renew
            // or unsubscribe calls, so it is treated as a failed response.
            if (createPullPointSubscriptionResponse?.SubscriptionReference == null)
            {
                throw new OnvifResponseException("Error when creating event subscription: subscription reference was null");
            }

            // The converted reference supplies the address and reference parameters that the other
            // subscription methods read back.
            return new EventSubscription(device, PullPointSubscriptionHelper.ToEndpointReference(createPullPointSubscriptionResponse.SubscriptionReference));
        }

        /// <summary>
        /// Throws only when the inner exception is a FaultException carrying
        /// PullMessagesFaultResponse, and keeps the original message; otherwise it returns without
        /// effect.
        /// </summary>
        private static void ThrowIfPullMessageFault(OnvifResponseException onvifResponseException)
        {
            if (!(onvifResponseException.InnerException is FaultException<PullMessagesFaultResponse> pullMessagesFaultException))
            {
                return;
            }

            throw new PullMessagesFaultResponseException(pullMessagesFaultException, onvifResponseException.Message);
        }

        /// <summary>
        /// Follows the same pattern for the UnacceptableInitialTerminationTimeFaultType fault
        /// raised by subscription creation.
        /// </summary>
        private static void ThrowIfUnacceptableInitialTerminationTimeFault(OnvifResponseException onvifResponseException)
        {
            if (!(onvifResponseException.InnerException is FaultException<UnacceptableInitialTerminationTimeFaultType> unacceptableInitialTerminationTimeFault))
            {
                return;
            }

            throw new UnacceptableInitialTerminationTimeFaultException(unacceptableInitialTerminationTimeFault, onvifResponseException.Message);
        }

        /// <summary>
        /// Resolves the device's event service address on every call; nothing is cached here.
        /// </summary>
        private Task<Uri> GetServiceUrlAsync(OnvifDevice device, CancellationToken ct)
        {
            return onvifUrlService.GetServiceUrlAsync(device, ServiceType.Events, ct);
        }
    }
}
