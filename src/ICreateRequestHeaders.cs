/*
 * Contract for code that supplies extra headers for each upload request, given the file path and
 * upload URL.
 */
using System.Collections.Generic;

namespace BreakpointTransmission.Client
{
    public interface ICreateRequestHeaders
    {
        List<KeyValuePair<string, string>> CreateRequestHeaders(string filePath, string uploadUrl);
    }
}
