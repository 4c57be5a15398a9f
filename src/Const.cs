/*
 * Header names shared by upload requests and server replies.
 */
namespace BreakpointTransmission.Client
{
    public class Const
    {
        internal static readonly long NotSupportedFileSize = -1L;

        public static readonly string Request_Parameter_FileType = "x-file-type";

        public static readonly string Request_Parameter_FileName = "x-file-name";

        public static readonly string Request_Parameter_FileSize = "x-file-size";

        public static readonly string Request_Parameter_Identity = "x-file-identity";

        public static readonly string Request_Parameter_UploadType = "x-file-uploadtype";

        public static readonly string Response_Parameter_CurrentPosition = "x-current-position";

        /// <summary>
        /// This is the same name as the request's file size header: the client sends its local
        /// length under it and reads the server's size back from it.
        /// </summary>
        public static readonly string Response_Parameter_FileSize = "x-file-size";

        public static readonly string Response_Parameter_FileExsits = "x-file-exists";
    }
}
