/*
 * Video fill modes, numbered 0 to 2, cast directly to native values.
 */
namespace MediaEngine_Intermediate_DirectShow {
	public enum FillMode {
		None,
		Uniform,
		UniformToFill,
	}
}
