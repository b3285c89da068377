/*
 * Server event that names a changed I/O port by its object id.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.IO;

[DataContract]
public class IOPortChangedEventArgs : ServerEventArgs
{
    /// <summary>
    /// The id is serialized from this private field, and ChangedObjectsId only reads it.
    /// </summary>
    [DataMember]
    private int changedObjectId;

    public int ChangedObjectsId => changedObjectId;

    public IOPortChangedEventArgs(int changedObjectId)
    {
        this.changedObjectId = changedObjectId;
    }
}
