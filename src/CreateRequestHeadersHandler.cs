/*
 * Default header handler that returns the same empty list on every call, so it adds no headers.
 */
using System.Collections.Generic;

namespace BreakpointTransmission.Client
{
    public class CreateRequestHeadersHandler : ICreateRequestHeaders
    {
        private List<KeyValuePair<string, string>> m_Headers;

        public CreateRequestHeadersHandler()
        {
            m_Headers = new List<KeyValuePair<string, string>>();
        }

        public List<KeyValuePair<string, string>> CreateRequestHeaders(string filePath, string uploadUrl)
        {
            return m_Headers;
        }
    }
}
