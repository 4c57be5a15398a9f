/*
 * Checks that extra request headers reach the server URL-encoded, using OwnerHeadersHandler as a
 * header source registered in App.config. The stub server prints each request's method and its x-
 * headers raw to the console. The test captures that output, then checks that x-file-identity
 * arrives as "configured+box" and that the handler's "handler owner" value is the one sent for
 * x-file-owner.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace BreakpointTransmission.Client.Tests
{
    /// <summary>
    /// Registered in App.config under request/createHeaderHandlers, as a caller's handler would be.
    /// </summary>
    public class OwnerHeadersHandler : ICreateRequestHeaders
    {
        /// <summary>
        /// Ignores both arguments and returns the same single header for every upload.
        /// </summary>
        public List<KeyValuePair<string, string>> CreateRequestHeaders(string filePath, string uploadUrl)
        {
            return new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("x-file-owner", "handler owner") };
        }
    }

    public class ConfiguredHeadersTests
    {
        [Fact]
        public void Upload_SendsConfiguredHeadersEncoded_HandlerWinsOnSameKey()
        {
            using (var server = new StandInServer())
            {
                string path = server.NewFile(1500);
                string name = Path.GetFileName(path);
                // The in-process server logs to Console, so output is redirected here and restored
                // in finally even if Upload throws.
                TextWriter original = Console.Out;
                StringWriter console = new StringWriter();
                Console.SetOut(console);
                try
                {
                    new BreakpointUploader(1024).Upload("bin", path, server.Url);
                }
                finally
                {
                    Console.SetOut(original);
                }

                // The server URL-decodes x-file-identity and uses it as the folder name, so
                // "configured box" appears with its space.
                Assert.Equal(File.ReadAllBytes(path), File.ReadAllBytes(Path.Combine(server.Folder, "configured box", name)));
                // The file name is a GUID in hex plus ".bin", which URL encoding leaves unchanged,
                // so it picks out exactly the log lines for this upload.
                var lines = console.ToString().Split('\n').Where(line => line.Contains(name)).ToList();
                Assert.NotEmpty(lines);
                Assert.All(lines, line => Assert.Contains("x-file-identity: configured+box", line));
                Assert.All(lines, line => Assert.Contains("x-file-owner: handler+owner", line));
            }
        }
    }
}
