using Telvonex.ClientCommunication.Servers;
namespace Client.Configuration.Rules.RuleHandling.Data.Triggers;

using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Client.Configuration.Rules.RuleHandling.Data.Events;
using Client.Management.DeviceManagement.List.DeviceList;
using Properties;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Services.RuleHandling.Events;
using WindowsClientApi.Services.RuleHandling.Triggers;
using static System.Globalization.CultureInfo;

/// <summary>
/// Triggers rules on the changing of a specified topic on the event service, either by colliding
/// with a configured filter, or regardless.
/// </summary>
public class DeviceEventTriggerModel : TriggerModel
{
    /// <summary>
    /// This list instance is never replaced. The Filter setter copies items into it.
    /// </summary>
    private readonly IList<ContentFilterModel> filter = new List<ContentFilterModel>();

    /// <summary>
    /// Initializes a new instance of the <see cref="DeviceEventTriggerModel"/> class.
    /// </summary>
    public DeviceEventTriggerModel(
        ServerId serverId,
        int? id = null,
        int? version = null,
        MinimalDeviceDto? device = null,
        TimeSpan hysteresis = default,
        string? niceName = null,
        TopicDescriptionDto? topicDescription = null,
        string? topicFilter = null,
        IList<ContentFilterModel>? filter = null)
        : base(id, version, serverId, TriggerType.DeviceEvent)
    {
        Device = device;
        Hysteresis = hysteresis;
        NiceName = niceName;
        TopicDescription = topicDescription;
        TopicFilter = topicFilter;
        // Goes through the Filter setter, so a null argument leaves an empty list.
        Filter = filter;
    }

    /// <summary>
    /// The device associated with the event.
    /// </summary>
    public MinimalDeviceDto? Device
    {
        get => Get<MinimalDeviceDto>();
        set => Set(value);
    }

    /// <summary>
    /// Delay to prevent repetitive rule activation.
    /// </summary>
    public TimeSpan Hysteresis
    {
        // Defaults to zero when no hysteresis is passed to the constructor.
        get => Get<TimeSpan>();
        set => Set(value);
    }

    public override string Description
    {
        get
        {
            // Looks up the device cache on every read and matches on both device id and ServerId.
            var deviceCache = ServiceLocator.Get<IDeviceCache>();
            var device = deviceCache.Devices.FirstOrDefault(device =>
                device.DeviceId.Id == Device?.Id &&
                device.ServerId == ServerId);

            var colorChannelNames = device?.CameraNames;

            // Both an unknown device and a device without CameraNames give the fallback text.
            if (colorChannelNames is null)
            {
                // We lost information about the device - that may happen if the device was deleted
                return Resources.DeviceEventTrigger_Description_MissingInformation;
            }

            return string.Format(InvariantCulture, Resources.DeviceEventTrigger_Description, colorChannelNames, NiceName);
        }
    }

    /// <summary>
    /// The "topic" of event.
    /// </summary>
    public string? NiceName { get; set; }

    /// <summary>
    /// Device independent topic identifier on the event server.
    /// </summary>
    public TopicDescriptionDto? TopicDescription { get; set; }

    /// <summary>
    /// Topic to activate on.
    /// </summary>
    public string? TopicFilter { get; set; }

    /// <summary>
    /// The subscription filter used by the event service to narrow which subset of events on <see cref="TopicFilter"/>'s
    /// that should generate notifications. The format of the filter may vary depending on the type of event service
    /// backend, but for TELVONEX, the filter is constructed using 'topic expression dialect' (see
    /// https://www.onvif.org/specs/srv/ptz/ONVIF-PTZ-Service-Spec-v1712.pdf page 8)
    /// </summary>
    public string? SubscriptionFilter => TopicDescription?.Name;

    /// <summary>
    /// Filter specifying which event's <see cref="TopicFilter"/>s that we should accept. If no content filter is
    /// provided, all topics that matches the <see cref="TopicFilter"/> is accepted.
    /// </summary>
    /// <remarks>
    /// To see what filters are used by the device, you can verify this against the event service information on the
    /// device's respective web pages (https://my.device/telvonex-cgi/eventsinit.cgi?fetchtopics=1).
    /// </remarks>
    public IList<ContentFilterModel> Filter
    {
        get => this.filter;
        set
        {
            // The list is cleared before the new items are added. Assigning this list to itself
            // therefore leaves it empty, and null leaves it empty too.
            this.filter.Clear();

            if (value is null)
            {
                return;
            }

            foreach (var contentFilterModel in value)
            {
                this.filter.Add(contentFilterModel);
            }
        }
    }

    /// <inheritdoc />
    public override object Clone()
    {
        // Filter is copied into the new instance's own list by its setter. Adding or removing
        // filters later does not affect the other instance.
        return new DeviceEventTriggerModel(
            ServerId,
            Id,
            Version,
            Device,
            Hysteresis,
            NiceName,
            TopicDescription,
            TopicFilter,
            Filter);
    }

    /// <inheritdoc />
    public override object Copy()
    {
        // Same as Clone, but Id and Version are dropped.
        return new DeviceEventTriggerModel(
            ServerId,
            null,
            null,
            Device,
            Hysteresis,
            NiceName,
            TopicDescription,
            TopicFilter,
            Filter);
    }
}
