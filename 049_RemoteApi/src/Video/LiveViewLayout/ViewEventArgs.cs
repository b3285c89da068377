/*
 * Server event reporting an action on views as an EventActionType, fixed at construction in a
 * readonly serialized field and exposed through a get-only property.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.LiveViewLayout
{
    /// <summary>
    /// 
    /// </summary>
    [DataContract]
    public class ViewEventArgs : ServerEventArgs
    {
        [DataMember]
        private readonly EventActionType actionType;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="actionType"></param>
        public ViewEventArgs(EventActionType actionType)
        {
            this.actionType = actionType;
        }

        /// <summary>
        /// 
        /// </summary>
        public EventActionType ActionType
        {
            get { return actionType; }
        }
    }
}
