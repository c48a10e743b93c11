using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace ProcessHost.Tests
{
    /// <summary>
    /// Runs the host program as a parent would: a process with a parent id, a pipe name and the
    /// example component.
    /// </summary>
    public class ProcessHostTests
    {
        private static readonly string BaseDir = AppContext.BaseDirectory;

        private static Process StartHost(string parentPid, string pipeName)
        {
            var info = new ProcessStartInfo("dotnet")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.ArgumentList.Add(Path.Combine(BaseDir, "Jalnetro.Components.ProcessHandler.dll"));
            info.ArgumentList.Add(parentPid);
            info.ArgumentList.Add(pipeName);
            info.ArgumentList.Add(Path.Combine(BaseDir, "ExampleComponent.dll"));
            return Process.Start(info);
        }

        private static Process StartParent()
        {
            return Process.Start(new ProcessStartInfo("sleep", "60"));
        }

        /// <summary>
        /// Sends the lines and gives back the reply to the first, or null when the pipe drops
        /// the client; a pipe client with no read pending closes at once when it is done.
        /// </summary>
        private static async Task<string> AskAsync(string pipeName, params string[] lines)
        {
            using var client = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut);
            await client.ConnectAsync(10000);
            var writer = new StreamWriter(client) { AutoFlush = true };
            try
            {
                await writer.WriteLineAsync(lines[0]);
                string reply = await new StreamReader(client).ReadLineAsync();
                foreach (string line in lines.Skip(1))
                {
                    await writer.WriteLineAsync(line);
                }
                return reply;
            }
            catch (IOException)
            {
                return null;
            }
        }

        [Fact]
        public async Task Host_AnswersOneClientAfterAnother_AndEndsOnClosing()
        {
            string pipe = "test_" + Guid.NewGuid().ToString("N");
            using var parent = StartParent();
            using var host = StartHost(parent.Id.ToString(), pipe);
            try
            {
                Assert.Equal("PROCESS_READY", await host.StandardOutput.ReadLineAsync());

                // The first client is answered through the component and leaves.
                Assert.Contains("\"MessageType\":\"COUNT_WORDS\",\"Message\":\"3\"", await AskAsync(pipe, "{\"MessageType\":\"COUNT_WORDS\",\"Message\":\"read and write\"}"));

                // A client that connects while the host still lets the last one go lands on the
                // closing pipe instance and is dropped, so it tries again.
                string pong = null;
                for (int attempt = 0; attempt < 20 && pong == null; attempt++)
                {
                    pong = await AskAsync(pipe, "PING", "CLOSING");
                }
                Assert.Contains("\"MessageType\":\"PING\",\"Message\":\"PONG\"", pong);
                Assert.True(host.WaitForExit(10000));
            }
            finally
            {
                if (!host.HasExited) host.Kill();
                parent.Kill();
            }
        }

        [Fact]
        public async Task Host_EndsWithItsParent()
        {
            using var parent = StartParent();
            using var host = StartHost(parent.Id.ToString(), "test_" + Guid.NewGuid().ToString("N"));
            try
            {
                Assert.Equal("PROCESS_READY", await host.StandardOutput.ReadLineAsync());
                Assert.False(host.WaitForExit(1000));
                parent.Kill();
                Assert.True(host.WaitForExit(10000));
            }
            finally
            {
                if (!host.HasExited) host.Kill();
            }
        }

        [Fact]
        public async Task Host_StopsOnNonNumericParent_BeforeLoading()
        {
            using var host = StartHost("parent", "test_" + Guid.NewGuid().ToString("N"));
            Assert.True(host.WaitForExit(10000));
            string output = await host.StandardOutput.ReadToEndAsync();
            string log = await host.StandardError.ReadToEndAsync();
            Assert.DoesNotContain("PROCESS_READY", output);
            Assert.Contains("Parent pid could not be parsed", log);
            Assert.DoesNotContain("Trying to load", log);
        }
    }
}
