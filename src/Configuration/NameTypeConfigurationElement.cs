/*
 * Configuration element that adds a required name, used as its key within a collection, to the
 * required type string.
 */
using System;
using System.Configuration;

namespace BreakpointTransmission.Client.Configuration
{
    [Serializable]
    public class NameTypeConfigurationElement : TypeConfigurationElement
    {
        [ConfigurationProperty("name", IsKey = true, IsRequired = true)]
        public string Name
        {
            get { return (string)base["name"]; }
            set { base["name"] = value; }
        }
    }
}
