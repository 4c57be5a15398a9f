/*
 * Progress callback raised after each chunk, or once if the server already holds the whole file.
 */
namespace BreakpointTransmission.Client
{
    public delegate void Uploading(object sender, UploadEventArgs e);
}
