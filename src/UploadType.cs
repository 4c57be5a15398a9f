/*
 * Upload modes whose numeric value (Append 0, Truncate 1, Add 2) is sent in the upload type
 * header.
 */
using System;

namespace BreakpointTransmission.Client
{
    [Serializable]
    public enum UploadType
    {
        Append,
        Truncate,
        Add
    }
}
