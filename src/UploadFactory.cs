/*
 * Turns the upload configuration section into header lists for BreakpointUploader. The static
 * constructor reads the section once. Both methods return a new list, empty when the section or
 * its request element is absent, and fill it in configuration order.
 */
using System;
using System.Configuration;
using BreakpointTransmission.Client.Configuration;
using System.Collections.Generic;
using System.Web.Configuration;

namespace BreakpointTransmission.Client
{
    public static class UploadFactory
    {
        private static UploadConfigurationSection m_UploadConfiguration=null;

        static UploadFactory()
        {
            m_UploadConfiguration = (UploadConfigurationSection)ConfigurationManager.GetSection("upload");
        }

        public static List<KeyValuePair<string, string>> LoadReqeustHeaders()
        {
            List<KeyValuePair<string, string>> headers=new List<KeyValuePair<string,string>>();
            if (m_UploadConfiguration != null && m_UploadConfiguration.Request != null && m_UploadConfiguration.Request.Headers != null)
            {
                foreach (KeyValueConfigurationElement element in m_UploadConfiguration.Request.Headers)
                {
                    headers.Add(new KeyValuePair<string,string>(element.Key, element.Value));
                }
            }
            return headers;
        }

        public static List<ICreateRequestHeaders> LoadRequestHeadersHandlers()
        {
            List<ICreateRequestHeaders> handlers = new List<ICreateRequestHeaders>();
            if (m_UploadConfiguration != null && m_UploadConfiguration.Request != null && m_UploadConfiguration.Request.CreateHeaderHandlersCollectionConfiguration != null)
            {
                foreach (NameTypeConfigurationElement element in m_UploadConfiguration.Request.CreateHeaderHandlersCollectionConfiguration)
                {
                    // Type.GetType returns null for a name it cannot resolve, and CreateInstance
                    // then throws. Names outside the calling assembly or mscorlib must be
                    // assembly-qualified. A type that does not implement ICreateRequestHeaders
                    // fails at the cast.
                    Type type = Type.GetType(element.Type);
                    // A new handler instance is created on every call, so no handler object is
                    // shared between requests.
                    ICreateRequestHeaders handler = (ICreateRequestHeaders)Activator.CreateInstance(type);
                    handlers.Add(handler);
                }
            }
            return handlers;
        }
    }
}
