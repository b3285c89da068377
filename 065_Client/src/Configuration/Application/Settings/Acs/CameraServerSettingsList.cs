/*
 * Serializable wrapper holding the list of camera server settings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Client.Configuration.Application.Settings.Acs
{
    [Serializable]
    public class CameraServerSettingsList
    {
        public CameraServerSettingsList()
        {
            // The list starts empty rather than null, so callers and deserialization can add items
            // straight away.
            List = new List<CameraServerSetting>();
        }

        /// <summary>
        /// List of camera server settings.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Can't serialize interface list.")]
        public List<CameraServerSetting> List { get; set; }
    }
}
