using System;
using System.Collections.Generic;
using Telvonex.Core.Contracts;

namespace CA.Core.ApplicationSettings
{
    /// <summary>
    /// Process-wide settings objects (product information, locations, defaults), registered at start by the
    /// program and read anywhere by their type.
    /// </summary>
    public static class SettingsService
    {
        private static readonly object SyncRoot = new object();
        private static Dictionary<Type, object> settings = new Dictionary<Type, object>();

        /// <summary>Starts with no settings registered.</summary>
        public static void Init()
        {
            lock (SyncRoot)
            {
                settings = new Dictionary<Type, object>();
            }
        }

        /// <summary>Registers the settings under T; a later registration of T replaces the earlier.</summary>
        public static void Register<T>(T value)
        {
            lock (SyncRoot)
            {
                settings[typeof(T)] = value;
            }
        }

        public static T Get<T>()
        {
            lock (SyncRoot)
            {
                if (settings.TryGetValue(typeof(T), out var value))
                    return (T)value;
            }

            throw Asserter.FailException("No settings of type {0} are registered", typeof(T).FullName);
        }
    }
}
