namespace CA.Core.Components.Security
{
    /// <summary>
    /// Opens a component file (the signed package a component is installed from).
    /// </summary>
    public interface IComponentContentFactory
    {
        /// <summary>
        /// The parts of the package at <paramref name="componentPath"/>, or null when it can't be read.
        /// An unsigned package gives a content without certificates.
        /// </summary>
        ComponentContent TryCreate(string componentPath);
    }
}
