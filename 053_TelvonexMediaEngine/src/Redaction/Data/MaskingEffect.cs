/*
 * Masking applied to a region; None is 0, the enum default.
 */
namespace Telvonex.MediaEngine.Redaction.Data
{
	public enum MaskingEffect
	{
		None      = 0,
		Clear     = 1,
		Pixelated = 2,
		Black     = 3
	}
}
