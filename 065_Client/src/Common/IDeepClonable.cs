using System;

namespace Client.Common
{
    /// <summary>
    /// Deep cloning in two steps, where one method creates the instance and the other copies the
    /// state into it.
    /// </summary>
    public interface IDeepClonable<T> : ICloneable where T : class
    {
        /// <summary>
        /// Gets the clone as an instance convertible to the real underlying type, so no unnecessary typecasting will be required.
        /// </summary>
        T CloneReference { get; }

        /// <summary>
        /// Creates an empty instance of the real type, for DeepCopy to fill.
        /// </summary>
        T CreateInstanceForClone();

        /// <summary>
        /// Copies every member of this instance into the clone, including nested objects.
        /// </summary>
        void DeepCopy(T clone);
    }
}
