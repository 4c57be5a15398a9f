namespace BreakpointTransmission.Client
{
    /// <summary>
    /// Represents the upload status.
    /// </summary>
    public enum UploadStatus
    {
        /// <summary>
        /// A pass ended without completing and without a cancel.
        /// </summary>
        Uploading,
        Completed,
        Canceld
    }
}
