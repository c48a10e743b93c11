using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Jalnetro.Components.InterprocessCommunication;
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

        private static async Task<IPCClient> ConnectAsync(string pipeName, Func<IPCMessage, Task> onReply)
        {
            var client = new IPCClient(pipeName);
            client.MessageReceived += (s, e) => onReply(new IPCMessage(e.MessageType, e.Message));
            await client.ConnectAsync(10000);
            return client;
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

                var replies = new System.Collections.Concurrent.BlockingCollection<IPCMessage>();
                var client = await ConnectAsync(pipe, m => { replies.Add(m); return Task.CompletedTask; });

                await client.SendMessageAsync("PING");
                Assert.True(replies.TryTake(out var pong, 10000));
                Assert.Equal("PING", pong.MessageType);
                Assert.Equal("PONG", pong.Message);

                await client.SendMessageAsync(new IPCMessage("COUNT_WORDS", "read and write"));
                Assert.True(replies.TryTake(out var count, 10000));
                Assert.Equal("3", count.Message);

                // Once the first client leaves, the next one is served, and its CLOSING ends the host.
                // On Linux a client that connects while the host still lets the last one go lands
                // on the closing pipe instance and is dropped, so it tries again.
                client.Disconnect();
                IPCClient next = null;
                IPCMessage again = null;
                for (int attempt = 0; attempt < 20 && again == null; attempt++)
                {
                    next = await ConnectAsync(pipe, m => { replies.Add(m); return Task.CompletedTask; });
                    await next.SendMessageAsync("PING");
                    replies.TryTake(out again, 500);
                }
                Assert.Equal("PONG", again?.Message);

                await next.SendMessageAsync(new IPCMessage(MessageTypes.Closing, "bye"));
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
