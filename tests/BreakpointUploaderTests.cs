/*
 * Runs BreakpointUploader against input errors and against StandInServer, which hosts the stub
 * upload server in-process on a free localhost port. The server appends every POST body to its
 * stored file, so comparing stored bytes with the source shows that nothing was lost or sent
 * twice. Record turns each OnUploading event into a "Position/Length" string, so each test checks
 * the exact sequence of reported positions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Xunit;

namespace BreakpointTransmission.Client.Tests
{
    public class BreakpointUploaderTests
    {
        [Fact]
        public void Upload_MissingFile_ThrowsWithThatPath()
        {
            // A fresh GUID name in the temp folder means the file does not exist, and the
            // exception is expected to carry this exact path.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bin");

            var e = Assert.Throws<FileNotFoundException>(() => new BreakpointUploader().Upload("bin", path, "http://localhost:1/"));

            Assert.Equal(path, e.FileName);
        }

        [Fact]
        public void Upload_EmptyUrl_ThrowsForUploadUrlBeforeAnyRequest()
        {
            // GetTempFileName creates a real empty file, so the only bad argument left is the
            // empty URL, which is expected to be named "uploadUrl" in the exception.
            string path = Path.GetTempFileName();
            try
            {
                var e = Assert.Throws<ArgumentNullException>(() => new BreakpointUploader().Upload("bin", path, ""));

                Assert.Equal("uploadUrl", e.ParamName);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void Upload_NoServer_Throws()
        {
            string path = Path.GetTempFileName();
            try
            {
                // FreeUrl's port had nothing listening when it was probed, so the connection is
                // expected to fail with a WebException.
                Assert.Throws<WebException>(() => new BreakpointUploader().Upload("bin", path, StandInServer.FreeUrl()));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void Upload_SendsEveryChunkAndReportsEachPosition()
        {
            using (var server = new StandInServer())
            {
                string path = server.NewFile(3000);
                // The buffer size here is 100, yet the expected events step by 1024 (1024, 2048,
                // then 3000 for the last 952 bytes).
                var uploader = new BreakpointUploader(100);
                var events = Record(uploader);

                Assert.Equal(UploadStatus.Completed, uploader.Upload("bin", path, server.Url));

                Assert.Equal(File.ReadAllBytes(path), server.Stored(path));
                Assert.Equal(new[] { "1024/3000", "2048/3000", "3000/3000" }, events);
            }
        }

        [Fact]
        public void Upload_AfterCancel_ResumesWhereTheServerLeftOff()
        {
            using (var server = new StandInServer())
            {
                string path = server.NewFile(3000);
                var uploader = new BreakpointUploader(1024);
                // Cancelling from the first event is expected to stop the upload after one
                // 1024-byte chunk, leaving exactly 1024 bytes on the server.
                Uploading cancel = (sender, e) => uploader.Cancel();
                uploader.OnUploading += cancel;

                Assert.Equal(UploadStatus.Canceld, uploader.Upload("bin", path, server.Url));
                Assert.Equal(1024, server.Stored(path).Length);

                // The same uploader is reused with the cancel handler removed. Resuming from 1024
                // gives events at 2048 and 3000 only, and the stored file must equal the source,
                // so no bytes may be resent.
                uploader.OnUploading -= cancel;
                var events = Record(uploader);

                Assert.Equal(UploadStatus.Completed, uploader.Upload("bin", path, server.Url));
                Assert.Equal(File.ReadAllBytes(path), server.Stored(path));
                Assert.Equal(new[] { "2048/3000", "3000/3000" }, events);
            }
        }

        [Fact]
        public void Upload_FileAlreadyHeld_CompletesAtOnceWithoutSending()
        {
            using (var server = new StandInServer())
            {
                string path = server.NewFile(3000);
                // A separate uploader first stores the whole file, so the second run should find
                // 3000 of 3000 bytes held, raise a single event, and add nothing to what the
                // appending server holds.
                new BreakpointUploader(1024).Upload("bin", path, server.Url);
                var uploader = new BreakpointUploader(1024);
                var events = Record(uploader);

                Assert.Equal(UploadStatus.Completed, uploader.Upload("bin", path, server.Url));

                Assert.Equal(File.ReadAllBytes(path), server.Stored(path));
                Assert.Equal(new[] { "3000/3000" }, events);
            }
        }

        /// <summary>
        /// The returned list fills as events arrive, so this must be called before Upload.
        /// </summary>
        private static List<string> Record(BreakpointUploader uploader)
        {
            var events = new List<string>();
            uploader.OnUploading += (sender, e) => events.Add(e.Position + "/" + e.Length);
            return events;
        }
    }
}
