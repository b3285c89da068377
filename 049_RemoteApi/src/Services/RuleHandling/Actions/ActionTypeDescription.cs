/*
 * Turns an ActionType into a fixed display string through one switch. It is called as an extension
 * method, for example type.GetDescription(). Values without a case throw an exception rather than
 * falling back to the enum name.
 */
using System;

namespace WindowsClientApi.Services.RuleHandling.Actions
{
    /// <summary>
    /// Can transefer a <c>ActionType</c> to a <c>string</c>
    /// </summary>
    public static class ActionTypeDescription
    {
        /// <summary>
        /// Return the description of the <c>ActionType</c>
        /// </summary>
        /// <param name="actionType">The action type to describe</param>
        public static string GetDescription(this ActionType actionType)
        {
            // Every case returns the member name except Email, so
            // ActionType.Email.GetDescription() yields "E-mail", not "Email".
            switch (actionType)
            {
                case ActionType.Undefined:
                    return "Undefined";
                case ActionType.Alarm:
                    return "Alarm";
                case ActionType.Email:
                    return "E-mail";
                case ActionType.Record:
                    return "Record";
                case ActionType.IO:
                    return "IO";
                case ActionType.LiveView:
                    return "LiveView";
                case ActionType.HttpNotification:
                    return "HttpNotification";
                case ActionType.AccessControl:
                    return "AccessControl";
                case ActionType.DoorStation:
                    return "DoorStation";
                default:
                    // Any value without a case lands here, including an integer cast to ActionType
                    // that matches no listed member.
                    throw new ArgumentException("Unknown action type: " + actionType, "actionType");
            }
        }
    }
}
