namespace Client.Recordings.VideoRedaction
{
	/// <summary>
	/// None is value 0 and is therefore the default of an unset field.
	/// </summary>
	public enum MaskBackground
	{
		/// <summary>
		/// No background in mask.
		/// </summary>
		None,

        /// <summary>
        /// Clear background in mask.
        /// </summary>
        Clear,

        /// <summary>
        /// Blur background in mask.
        /// </summary>
        Blur,

        /// <summary>
        /// Black background in mask.
        /// </summary>
        Black
	}
}
