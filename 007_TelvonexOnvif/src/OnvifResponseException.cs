namespace Telvonex.Onvif
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Text;

    using Telvonex.Core.Text;

    /// <summary>
    /// Exception due to an unknown ONVIF device response to the camera (server),
    /// no response at all, or a response the application cannot interpret or does not expect.
    /// </summary>
    public class OnvifResponseException : OnvifException
    {
        /// <summary>
        /// Initializes a new <see cref="OnvifResponseException"/> instance with no inner
        /// <see cref="Exception"/> and no message.
        /// </summary>
        public OnvifResponseException()
            : base(string.Empty)
        {
            // No-op
        }

        /// <inheritdoc/>
        public OnvifResponseException(string message)
            : base(message)
        {
            // No-op
        }

        /// <summary>
        /// Initializes a new <see cref="OnvifResponseException"/> instance with an inner
        /// <see cref="Exception"/> and a message.
        /// </summary>
        public OnvifResponseException(Exception e, string message)
            : base(e, message)
        {
            // No-op
        }

        /// <summary>
        /// Initializes a new <see cref="OnvifResponseException"/> instance with an inner
        /// <see cref="Exception"/>, a <see cref="FaultCode"/> and a <see cref="string"/> reason.
        /// </summary>
        /// <param name="e">
        /// The <see cref="Exception"/> that caused the initial
        /// <see cref="OnvifResponseException"/> to be thrown.
        /// </param>
        /// <param name="faultCode">Fault codes.</param>
        /// <param name="reason">Short description of the reason.</param>
        internal OnvifResponseException(Exception e, FaultCode faultCode, string reason)
            : base(e, GetMessage(faultCode, reason, new Dictionary<string, string>()))
        {
            // No-op
        }

        /// <summary>
        /// Initializes a new <see cref="OnvifResponseException"/> instance with an inner
        /// <see cref="Exception"/>, a <see cref="FaultCode"/>, a <see cref="string"/> reason and
        /// some <see cref="Dictionary{TKey, TValue}"/> details.
        /// </summary>
        /// <param name="e">
        /// The <see cref="Exception"/> that caused the initial
        /// <see cref="OnvifResponseException"/> to be thrown.
        /// </param>
        /// <param name="faultCode">Fault code(s).</param>
        /// <param name="reason">Short description of the reason.</param>
        /// <param name="details">Additional details.</param>
        internal OnvifResponseException(Exception e, FaultCode faultCode, string reason, Dictionary<string, string> details)
            : base(e, GetMessage(faultCode, reason, details))
        {
            // No-op
        }

        /// <summary>
        /// Creates an exception message from the provided arguments.
        /// </summary>
        private static string GetMessage(FaultCode faultCode, string reason, Dictionary<string, string> details)
        {
            // Collects the fault code chain from top to bottom by following SubCode until null; a
            // null faultCode gives an empty list and an empty code part.
            var codes = new List<string>();
            for (var it = faultCode; it != null; it = it.SubCode)
            {
                codes.Add(it.Name);
            }

            var messageBuilder = new StringBuilder();
            // Example: codes Sender then InvalidArgVal give "Sender/InvalidArgVal".
            var codeString = string.Join("/", codes);
            messageBuilder.Append(codeString);
            // A null or empty reason adds nothing, so the message may hold only the code path.
            if (!string.IsNullOrEmpty(reason))
            {
                messageBuilder.Append(Txt.I($", Reason: {reason}"));
            }

            // Details follow in dictionary enumeration order, each prefixed by ", ", so the
            // message reads like "Sender/InvalidArgVal, Reason: bad, Key: Value".
            if (details != null && details.Any())
            {
                messageBuilder.Append(DictionaryToText(details));
            }

            return messageBuilder.ToString();
        }

        private static string DictionaryToText(Dictionary<string, string> dictionary)
        {
            var sb = new StringBuilder();

            foreach (var kvp in dictionary)
            {
                // Null keys cannot occur in a Dictionary, but a null value is written as an empty
                // string after the colon.
                sb.Append(Txt.I($", {kvp.Key}: {kvp.Value}"));
            }

            return sb.ToString();
        }
    }
}
