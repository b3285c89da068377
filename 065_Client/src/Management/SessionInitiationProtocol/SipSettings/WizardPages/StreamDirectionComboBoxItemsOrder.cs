/*
 * Fixes the order of stream directions in a combo box and converts between each list index and its
 * direction.
 */
using System.Collections.Generic;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.SessionInitiationProtocol;

namespace Client.Management.SessionInitiationProtocol.SipSettings.WizardPages;

public static class StreamDirectionComboBoxItemsOrder
{
    private static readonly List<StreamDirection> StreamDirections = new()
        { StreamDirection.sendrecv, StreamDirection.sendonly, StreamDirection.recvonly };

    public static int OptionsCount => StreamDirections.Count;

    /// <summary>
    /// An index outside 0 to 2 throws from the list indexer.
    /// </summary>
    public static StreamDirection GetStreamDirection(int index)
    {
        return StreamDirections[index];
    }

    public static int GetIndex(StreamDirection streamDirection)
    {
        // Returns -1 for a direction that is not among the three listed.
        return StreamDirections.FindIndex(x => x == streamDirection);
    }
}
