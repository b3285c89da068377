using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using Telvonex.Acs.ServiceApi.AsyncApi.Annotations;

namespace Telvonex.Acs.ServiceApi.AsyncApi.Channel
{
    /// <summary>
    /// Subject and payload rules shared by both ends: "channelSubject.messageId", camelCase JSON,
    /// enums as names.
    /// </summary>
    public static class ChannelNaming
    {
        public static JsonSerializerOptions JsonOptions { get; } = CreateJsonOptions();

        public static string GetSubject(Type channelType, Type messageType)
        {
            var channel = channelType.GetCustomAttribute<ChannelAttribute>()
                ?? throw new ArgumentException($"{channelType.Name} has no [Channel] subject", nameof(channelType));
            if (!channel.AppendsMessageId)
            {
                return channel.Subject;
            }

            return channel.Subject + "." + GetMessageId(messageType);
        }

        public static string GetMessageId(Type messageType)
        {
            var id = messageType.GetCustomAttribute<MessageIdAttribute>()?.Id;
            if (!string.IsNullOrEmpty(id))
            {
                return id;
            }

            return char.ToLowerInvariant(messageType.Name[0]) + messageType.Name.Substring(1);
        }

        public static string GetMessageVersion(Type messageType) =>
            messageType.GetCustomAttribute<MessageVersionAttribute>()?.Version ?? MessageHeader.AcpMessageVersion.MessageVersion100;

        public static string GetHeaderVersion(Type messageType) =>
            messageType.GetCustomAttribute<HeaderVersionAttribute>()?.Version ?? MessageHeader.AcpHeaderVersion.HeaderVersion200;

        private static JsonSerializerOptions CreateJsonOptions()
        {
            var options = new JsonSerializerOptions(JsonSerializerDefaults.Web);
            options.Converters.Add(new JsonStringEnumConverter());
            return options;
        }
    }
}
