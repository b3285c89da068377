/*
 * Server event reporting a camera's new manual recorder state. The data members are the private
 * readonly fields, so the serializer writes them directly and the properties only read them.
 */
namespace WindowsClientApi.Video.Recording
{
    using WindowsClientApi.Common;
    using System.Runtime.Serialization;

    [DataContract]
    public class ManualRecorderStateUpdatedEventArgs : ServerEventArgs
    {
        public int CameraDatabaseId
        {
            get { return this.cameraDatabaseId; }
        }

        public ManualRecorderState State
        {
            get { return this.state; }
        }

        public ManualRecorderStateUpdatedEventArgs(int cameraDatabaseId, ManualRecorderState state)
        {
            this.cameraDatabaseId = cameraDatabaseId;
            this.state = state;
        }

        /// <summary>
        /// readonly binds only ordinary code. Deserialization still writes the field.
        /// </summary>
        [DataMember]
        private readonly int cameraDatabaseId;

        [DataMember]
        private readonly ManualRecorderState state;
    }
}
