/*
 * Configuration collection of name-and-type elements, where each element is identified by its
 * Name.
 */
using System.Configuration;

namespace BreakpointTransmission.Client.Configuration
{
    public class NameTypeConfigurationElementCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new NameTypeConfigurationElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((NameTypeConfigurationElement)element).Name;
        }
    }
}
