namespace AcsCore.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AcsCore.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }

                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }

            set
            {
                resourceCulture = value;
            }
        }
        
        internal static string StreamAlarmType_Authentication
        {
            get
            {
                return ResourceManager.GetString("StreamAlarmType_Authentication", resourceCulture);
            }
        }

        internal static string StreamAlarmType_Contact
        {
            get
            {
                return ResourceManager.GetString("StreamAlarmType_Contact", resourceCulture);
            }
        }

        internal static string StreamAlarmType_Http
        {
            get
            {
                return ResourceManager.GetString("StreamAlarmType_Http", resourceCulture);
            }
        }

        internal static string StreamAlarmType_Network
        {
            get
            {
                return ResourceManager.GetString("StreamAlarmType_Network", resourceCulture);
            }
        }

        internal static string StreamAlarmType_Time
        {
            get
            {
                return ResourceManager.GetString("StreamAlarmType_Time", resourceCulture);
            }
        }

        internal static string StreamAlarmType_UnauthorizedAccess
        {
            get
            {
                return ResourceManager.GetString("StreamAlarmType_UnauthorizedAccess", resourceCulture);
            }
        }

        internal static string StreamAlarmType_Write
        {
            get
            {
                return ResourceManager.GetString("StreamAlarmType_Write", resourceCulture);
            }
        }
    

        internal static string StreamingAlarmBufferType_Audio
        {
            get
            {
                return ResourceManager.GetString("StreamingAlarmBufferType_Audio", resourceCulture);
            }
        }

        internal static string StreamingAlarmBufferType_Metadata
        {
            get
            {
                return ResourceManager.GetString("StreamingAlarmBufferType_Metadata", resourceCulture);
            }
        }

        internal static string StreamingAlarmBufferType_Unknown
        {
            get
            {
                return ResourceManager.GetString("StreamingAlarmBufferType_Unknown", resourceCulture);
            }
        }
    }
}
