/*
 * Runs a pipe server and client over a uniquely named pipe and checks how the server parses each
 * line, whether it upper-cases the type, and what it writes back. Each server handler answers with
 * "re:" plus the body, so a reply shows both which request it answers and that the handler's
 * Response was sent. Requests and replies are queued in blocking collections so a test can wait
 * for them with a timeout instead of racing the pipe threads.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Pipes;
using System.Threading.Tasks;
using Jalnetro.Components.InterprocessCommunication;
using Xunit;

namespace ProcessHost.Tests
{
    /// <summary>
    /// The pipe server's rules: JSON line or plain line, upper-casing, and the reply it writes.
    /// </summary>
    public class PipeRulesTests
    {
        private static async Task<(IPCServer server, IPCClient client, BlockingCollection<MessageReceivedEventArgs> received, BlockingCollection<MessageReceivedEventArgs> replies)> ConnectAsync(bool upperCase)
        {
            // A fresh GUID in the name keeps other or leftover servers off this pipe.
            string pipe = "rules_" + Guid.NewGuid().ToString("N");
            var server = new IPCServer(pipe, upperCase);
            var received = new BlockingCollection<MessageReceivedEventArgs>();
            server.MessageReceived += (s, e) =>
            {
                e.Response = "re:" + e.Message;
                received.Add(e);
            };
            // Not awaited, so the client can connect while the server listens.
            _ = server.Start();

            var replies = new BlockingCollection<MessageReceivedEventArgs>();
            var client = new IPCClient(pipe);
            client.MessageReceived += (s, e) => replies.Add(e);
            await client.ConnectAsync(10000);
            return (server, client, received, replies);
        }

        [Fact]
        public async Task JsonLine_IsUpperCased_AndAnsweredWithSameTypeAndHandlerResponse()
        {
            var (server, client, received, replies) = await ConnectAsync(true);
            await client.SendMessageAsync(new IPCMessage("speak", "Hello there"));

            // The type is upper-cased but the body keeps its case.
            Assert.True(received.TryTake(out var request, 10000));
            Assert.Equal("SPEAK", request.MessageType);
            Assert.Equal("Hello there", request.Message);
            Assert.True(replies.TryTake(out var reply, 10000));
            Assert.Equal("SPEAK", reply.MessageType);
            Assert.Equal("re:Hello there", reply.Message);
            server.Disconnect();
            client.Disconnect();
        }

        [Fact]
        public async Task PlainLine_AndJsonWithEmptyBody_AreTakenWhole_WithoutUpperCasing()
        {
            var (server, client, received, replies) = await ConnectAsync(false);
            // A plain, non-JSON line is used whole as both type and body.
            await client.SendMessageAsync("speak");
            Assert.True(received.TryTake(out var plain, 10000));
            Assert.Equal("speak", plain.MessageType);
            Assert.Equal("speak", plain.Message);

            // Valid JSON whose Message is empty is not split into fields; the whole line becomes
            // type and body, unchanged because upper-casing is off.
            string emptyBody = "{\"MessageType\":\"PING\",\"Message\":\"\"}";
            await client.SendMessageAsync(emptyBody);
            Assert.True(received.TryTake(out var whole, 10000));
            Assert.Equal(emptyBody, whole.MessageType);
            Assert.Equal(emptyBody, whole.Message);
            server.Disconnect();
            client.Disconnect();
        }

        [Fact]
        public async Task Reply_WaitsForAMessageTheServerIsStillSending()
        {
            string pipe = "rules_" + Guid.NewGuid().ToString("N");
            var server = new IPCServer(pipe);
            server.MessageReceived += (s, e) => e.Response = "re:" + e.Message;
            _ = server.Start();
            // A raw pipe stream rather than the client class, so the test decides exactly when
            // lines are read.
            using var client = new NamedPipeClientStream(".", pipe, PipeDirection.InOut);
            await client.ConnectAsync(10000);
            var writer = new StreamWriter(client) { AutoFlush = true };
            var reader = new StreamReader(client);
            await writer.WriteLineAsync("first");
            // Contains, because the reply line wraps the response together with its type.
            Assert.Contains("re:first", await reader.ReadLineAsync());

            // The client reads nothing yet, so this long message is still being written when the
            // next request is answered.
            string text = new string('x', 1000000);
            Task<IPCMessage> sending = server.SendMessageAsync(new IPCMessage("NOTE", text));
            await writer.WriteLineAsync("second");
            // The long note arrives whole before the reply to "second", so the server does not
            // interleave a reply into a line it is still writing.
            Assert.Contains(text, await reader.ReadLineAsync());
            Assert.Contains("re:second", await reader.ReadLineAsync());
            await sending;
            server.Disconnect();
        }
    }
}
