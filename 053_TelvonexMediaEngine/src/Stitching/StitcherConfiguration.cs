/*
 * Carries the byte transform table for stitching. NoStitching is a shared instance with no table.
 */
using Telvonex.Core.Contracts;

namespace Telvonex.MediaEngine.Stitching
{
    public class StitcherConfiguration
    {
        public static readonly StitcherConfiguration NoStitching = new StitcherConfiguration();
        private byte[] transformTable;

        public StitcherConfiguration(byte[] transformTable)
        {
            // The public constructor refuses a null table, so only NoStitching holds null.
            Parameter.RequiresNotNull(transformTable);

            this.transformTable = transformTable;
        }

        private StitcherConfiguration()
        {
            transformTable = null;
        }

        /// <summary>
        /// Returns the stored array itself rather than a copy; changes made by a caller are seen by
        /// every user.
        /// </summary>
        public byte[] GetTransformTable()
        {
            return transformTable;
        }
    }
}
