using System;

namespace AcsCore.FrameDecoding.DirectXMediaObject.Flags
{
    /// <summary>
    /// Flags to control processing the output.
    /// </summary>
    [Flags]
    public enum DmoProcessOutputFlags
    {
        /// <summary>
        /// With no flag the object keeps pending output, so ProcessOutput can be called later to
        /// collect it.
        /// </summary>
        None = 0,
        /// <summary>
        /// If the object generates data but the output buffers do not contain any buffers
        ///   the data is discarded.Otherwise, the client receives the DMO_E_NOTACCEPTING
        ///   error message.DO NOT PASS THIS FLAG IF YOUR APPLICATION WILL NEED TO CALL
        ///   IMediaObject::ProcessOutput TO PICK UP DATA LATER
        /// </summary>
        DiscardWhenNoBuffer= 0x00000001,
    }
}
