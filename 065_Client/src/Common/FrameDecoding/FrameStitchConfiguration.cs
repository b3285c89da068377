/*
 * Holds a non-null byte transform table. GetTransformTable returns the stored array itself, so a
 * caller that edits it changes this configuration.
 */
namespace Client.Common.FrameDecoding
{
    using Telvonex.Core.Contracts;

    public class FrameStitchConfiguration
    {
        private byte[] transformTable;

        public FrameStitchConfiguration(byte[] transformTable)
        {
            Parameter.RequiresNotNull(transformTable);
            this.transformTable = transformTable;
        }

        public byte[] GetTransformTable()
        {
            return this.transformTable;
        }
    }
}
