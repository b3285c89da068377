/*
 * Bit flags for H.264 decode quality; AllowFrameDropping combines with a level.
 */
using System;

namespace Telvonex.MediaEngine.Streaming.Data
{
	[Flags]
	public enum H264QualityMode
	{
		Dynamic = 16,
		Low = 0,
		High = 9,
		AllowFrameDropping = 0x100
	}
}
