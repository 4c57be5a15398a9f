/*
 * Describes the request element of the upload section. It holds two lists, header handler types
 * and fixed key/value headers, and items in both are written as add entries.
 */
using System;
using System.Configuration;

namespace BreakpointTransmission.Client.Configuration
{
    [Serializable]
    public class RequestConfigurationElement : ConfigurationElement
    {
        /// <summary>
        /// UploadFactory resolves each item's type string with Type.GetType and instantiates it.
        /// The type must therefore implement ICreateRequestHeaders and have a public parameterless
        /// constructor.
        /// </summary>
        [ConfigurationProperty("createHeaderHandlers")]
        [ConfigurationCollection(typeof(NameTypeConfigurationElement), AddItemName = "add")]
        public NameTypeConfigurationElementCollection CreateHeaderHandlersCollectionConfiguration
        {
            get
            {
                return (NameTypeConfigurationElementCollection)base["createHeaderHandlers"];
            }
            set
            {
                base["createHeaderHandlers"] = value;
            }
        }

        [ConfigurationProperty("headers")]
        [ConfigurationCollection(typeof(KeyValueConfigurationElement), AddItemName = "add")]
        public KeyValueConfigurationCollection Headers
        {
            get
            {
                return (KeyValueConfigurationCollection)base["headers"];
            }
            set
            {
                base["headers"] = value;
            }
        }
    }
}
