/*
 * Configuration element holding a required type attribute, read as a plain string; subclasses add
 * further attributes.
 */
using System;
using System.Configuration;

namespace BreakpointTransmission.Client.Configuration
{
    [Serializable]
    public class TypeConfigurationElement : ConfigurationElement
    {
        [ConfigurationProperty("type", IsRequired = true)]
        public string Type
        {
            get { return (string)base["type"]; }
            set { base["type"] = value; }
        }
    }
}
