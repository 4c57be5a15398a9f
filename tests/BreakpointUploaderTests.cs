using System;
using System.IO;
using Xunit;

namespace BreakpointTransmission.Client.Tests
{
    public class BreakpointUploaderTests
    {
        [Fact]
        public void Upload_MissingFile_ThrowsWithThatPath()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bin");

            var e = Assert.Throws<FileNotFoundException>(() => new BreakpointUploader().Upload("bin", path, "http://localhost:1/"));

            Assert.Equal(path, e.FileName);
        }

        [Fact]
        public void Upload_EmptyUrl_ThrowsForUploadUrlBeforeAnyRequest()
        {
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
    }
}
