using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using TORDABEX.Common;
using TORDABEX.Common.Entities;
using Xunit;

namespace TORDABEX.Tests
{
    public class CommunicatorTests
    {
        [Fact]
        public void TheDefaultParserAnswersAKnownInputThroughItsLogicAndEndsOnTheEndCommand()
        {
            Globals.LoadSnippetsFromFile(TestSupport.SnippetFile(
                "public static class PanelLogic { public static Generic Status(Generic input) => new Generic().Add(\"response\", new List<string> { \"OK \", \"ZONES 4\" }); }"));
            int port = TestSupport.FreePort();
            var server = new Communicator(port, null, new Generic { { "STATUS?", "PanelLogic.Status" }, { "EndCommand", "BYE" } });
            server.JobCheckIn = job => job.EndOfTransmision = true;
            int announced = 0;
            EventHandler counter = (sender, args) => announced++;
            Transmission.NewTransmission += counter;
            server.Listen();

            using (var client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            {
                client.Connect(IPAddress.Loopback, port);
                client.Send(Encoding.ASCII.GetBytes("STATUS?"));
                string answer = "";
                var buffer = new byte[256];
                client.ReceiveTimeout = 10000;
                while (answer.Length < "OK ZONES 4".Length)
                    answer += Encoding.ASCII.GetString(buffer, 0, client.Receive(buffer));
                Assert.Equal("OK ZONES 4", answer);
                Assert.False(server.Done);

                client.Send(Encoding.ASCII.GetBytes("BYE"));
                Assert.True(TestSupport.WaitFor(() => server.Done));
            }
            server.StopListening();
            Transmission.NewTransmission -= counter;

            Assert.True(announced >= 2);
            Assert.Contains(Transmission.Cached, t => t.Data == "STATUS?" && t.IP == "127.0.0.1" && t.Port != port);
        }

        [Fact]
        public void WithoutAnInputTheServerServesOnAfterAClosedOrCutConnectionAndFreesItsPortOnStop()
        {
            int port = TestSupport.FreePort();
            var messages = new System.Collections.Concurrent.ConcurrentQueue<string>();
            var server = new Communicator(port);
            server.JobCheckIn = job =>
            {
                job.EndOfTransmision = job.Data.Last() == (byte)'\n';
                if (job.EndOfTransmision)
                    messages.Enqueue(Encoding.ASCII.GetString(job.Data.ToArray()));
            };
            server.Listen();

            using (Socket first = Connected(port))
            {
                first.Send(Encoding.ASCII.GetBytes("ONE\n"));
                Assert.True(TestSupport.WaitFor(() => messages.Contains("ONE\n")));
                first.Send(Encoding.ASCII.GetBytes("TWO\n"));
                Assert.True(TestSupport.WaitFor(() => messages.Contains("TWO\n")));
                Assert.Equal("OK", server.Send("BYE\n", close: true));
            }
            using (Socket cut = Connected(port))
                cut.Send(Encoding.ASCII.GetBytes("PART"));
            using (Socket last = Connected(port))
            {
                last.Send(Encoding.ASCII.GetBytes("THREE\n"));
                Assert.True(TestSupport.WaitFor(() => messages.Contains("THREE\n")));
            }
            server.StopListening();

            Assert.True(TestSupport.WaitFor(() =>
            {
                try
                {
                    var again = new TcpListener(IPAddress.Loopback, port);
                    again.Start();
                    again.Stop();
                    return true;
                }
                catch (SocketException)
                {
                    return false;
                }
            }));
            Assert.Equal(new[] { "ONE\n", "TWO\n", "THREE\n" }, messages);
        }

        private static Socket Connected(int port)
        {
            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.Connect(IPAddress.Loopback, port);
            return socket;
        }

        [Fact]
        public void SendConnectsOutAndReadSocketReadsUntilThePeerCloses()
        {
            var peer = new TcpListener(IPAddress.Loopback, 0);
            peer.Start();
            int port = ((IPEndPoint)peer.LocalEndpoint).Port;
            Task echo = Task.Run(() =>
            {
                using (Socket accepted = peer.AcceptSocket())
                {
                    var buffer = new byte[64];
                    int read = accepted.Receive(buffer);
                    accepted.Send(Encoding.ASCII.GetBytes("ECHO:" + Encoding.ASCII.GetString(buffer, 0, read)));
                }
            });

            var client = new Communicator { Port = port, IP = "127.0.0.1" };
            Assert.Equal("OK", client.Send("HELLO"));
            Transmission received = Communicator.ReadSocket(port, close: true);

            Assert.Equal("ECHO:HELLO", received.Data);
            Assert.Equal("127.0.0.1", received.IP);
            Assert.Null(Communicator.GetSocket(port));
            Assert.Null(Communicator.ReadSocket(port));
            echo.Wait();
            peer.Stop();

            Assert.StartsWith("ERROR:", new Communicator { Port = port, IP = "127.0.0.1" }.Send("HELLO"));
            Assert.Null(Communicator.GetSocket(port));

            var peer6 = new TcpListener(IPAddress.IPv6Loopback, 0);
            peer6.Start();
            int port6 = ((IPEndPoint)peer6.LocalEndpoint).Port;
            Task accept6 = Task.Run(() =>
            {
                using (Socket accepted = peer6.AcceptSocket())
                    while (accepted.Receive(new byte[64]) > 0) { }
            });
            Assert.Equal("OK", new Communicator { Port = port6, IP = "::1" }.Send("HELLO", close: true));
            accept6.Wait();
            peer6.Stop();
        }
    }
}
