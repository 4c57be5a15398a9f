using System;
using System.IO;
using BreakpointTransmission.Client;

namespace Example
{
    /// <summary>
    /// Uploads one file and prints its progress. Ctrl+C cancels after the current chunk, and the
    /// next run resumes where the server left off.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: Example.exe <file> <uploadUrl> [bufferSize]");
                return 1;
            }

            BreakpointUploader uploader = args.Length > 2 ? new BreakpointUploader(int.Parse(args[2])) : new BreakpointUploader();
            uploader.OnUploading += (sender, e) => Console.WriteLine("{0} / {1}", e.Position, e.Length);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                uploader.Cancel();
            };

            UploadStatus status = uploader.Upload(Path.GetExtension(args[0]).TrimStart('.'), args[0], args[1]);
            Console.WriteLine(status);
            return 0;
        }
    }
}
