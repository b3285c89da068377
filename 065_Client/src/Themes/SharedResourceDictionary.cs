/*
 * Lets dictionaries that set the same source share one loaded instance. The first to set a source
 * loads it and registers itself in a static map of weak references, and later ones merge that
 * instance instead of loading again. Once a cached dictionary is collected, the next setter loads
 * and caches afresh. In design mode the cache is bypassed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Client.Themes
{
    /// <summary>
    /// Resource dictionary which caches it contents.
    /// </summary>
    /// <say-stack-overflow question="473967"/>
    public class SharedResourceDictionary : ResourceDictionary
    {
        #region Private fields
        /// <summary>
        /// This map is shared by all instances and guarded by locking the map itself. Entries for
        /// collected dictionaries stay until that source is set again or ClearCache runs.
        /// </summary>
        private static readonly Dictionary<Uri, WeakReference> Cache = new Dictionary<Uri, WeakReference>();
        private Uri sourceUri;
        #endregion Private fields

        #region Private properties
        private static bool IsInDesignMode
        {
            get
            {
                return (bool)DependencyPropertyDescriptor.FromProperty(DesignerProperties.IsInDesignModeProperty, typeof(DependencyObject)).Metadata.DefaultValue;
            }
        }
        #endregion Private properties

        #region public functions
        /// <summary>
        /// Clears out the dictionary cache
        /// </summary>
        public static void ClearCache()
        {
            lock (Cache)
            {
                Cache.Clear();
            }
        }
        #endregion

        #region Private functions
        /// <summary>
        /// Callers hold the lock. Removing the old entry first keeps Add from throwing on a stale
        /// key.
        /// </summary>
        private void AddToCache()
        {
            base.Source = sourceUri;

            if (Cache.ContainsKey(sourceUri))
            {
                Cache.Remove(sourceUri);
            }

            Cache.Add(sourceUri, new WeakReference(this, false));
        }
        #endregion Private functions

        #region Public properties
        /// <summary>
        /// Get or sets the resource dictionary source.
        /// </summary>
        public new Uri Source
        {
            get
            {
                return IsInDesignMode ? base.Source : sourceUri;
            }
            set
            {
                if (IsInDesignMode)
                {
                    base.Source = value;
                }
                else
                {
                    sourceUri = new Uri(value.OriginalString, UriKind.RelativeOrAbsolute);
                    lock (Cache)
                    {
                        if (!Cache.ContainsKey(sourceUri))
                        {
                            AddToCache();
                        }
                        else
                        {
                            var weakRef = Cache[sourceUri];
                            if (weakRef != null && weakRef.IsAlive)
                            {
                                // The cached instance is merged rather than loaded, so this
                                // dictionary's own base Source stays unset and the getter returns
                                // sourceUri.
                                MergedDictionaries.Add((ResourceDictionary)weakRef.Target);
                            }
                            else
                            {
                                AddToCache();
                            }
                        }
                    }
                }
            }
        }
        #endregion Public properties
    }
}
