namespace Client.Views.Settings
{
    /// <summary>
    /// Defines the fill mode of the live view tab.
    /// </summary>
    public enum FillMode
    {
        /// <summary>
        /// None leaves scaling unset; Uniform keeps the full image; UniformToFill fills the cell
        /// and crops.
        /// </summary>
        None = 0,
        Uniform,
        UniformToFill
    }
}
