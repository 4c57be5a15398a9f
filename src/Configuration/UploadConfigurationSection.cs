/*
 * Root configuration section for uploads. UploadFactory reads it under the name upload and takes
 * header settings from its request element.
 */
using System;
using System.Configuration;

namespace BreakpointTransmission.Client.Configuration
{
    [Serializable]
    public class UploadConfigurationSection : ConfigurationSection
    {
        [ConfigurationProperty("request")]
        public RequestConfigurationElement Request
        {
            get
            {
                return (RequestConfigurationElement)base["request"];
            }
            set
            {
                base["request"] = value;
            }
        }
    }
}
