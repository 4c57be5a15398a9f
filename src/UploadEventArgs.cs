/*
 * Progress data passed with each OnUploading event; Position and Length are byte counts reported
 * by the server.
 */
using System;

namespace BreakpointTransmission.Client
{
    [Serializable]
    public class UploadEventArgs : EventArgs
    {
        public long Length { get; set; }

        public long Position { get; set; }

        public string FilePath { get; set; }

        public string FileName { get; set; }

        public string UploadUrl { get; set; }
    }
}
