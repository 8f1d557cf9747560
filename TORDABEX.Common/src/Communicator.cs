/*
 * Moves bytes over TCP sockets that are kept in one static map keyed by port and shared by every
 * instance. Listen either accepts connections on a local endpoint or connects out to a remote one,
 * each on a background task that waits on MainTask until a callback takes the connection. The
 * callback then serves that connection itself, queuing receives that RecursiveRead chains until
 * JobCheckIn marks a message complete and a parser gets it as a Transmission. Send, ReadSocket and
 * Close reach a connection only through its port key, and all map access locks on the map itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using static System.Console;
using System.Threading;
using System.Threading.Tasks;
using System.Net;
using TORDABEX.Common.Entities;

namespace TORDABEX.Common
{
    public class Communicator
    {
        /// <summary>
        /// State of one message being received: RecursiveRead reuses Buffer for every chunk and
        /// appends each chunk to Data, so Data holds the whole message while Buffer holds only the
        /// latest read.
        /// </summary>
        public class Job
        {
            public byte[] Buffer = new byte[0];
            public int ExpectedBytes;            // The expected bytes to receive
            public List<byte> Data = new List<byte>();
            public Socket Handler = null;
            public int BytesRead = 0;
            /// <summary>
            /// Taken when the Job is created, just before its first receive is queued, and passed
            /// on as the Transmission's RequestDate.
            /// </summary>
            public DateTime OpenDate = DateTime.UtcNow;
            /// <summary>
            /// RecursiveRead never sets this; JobCheckIn must set it for the message to be handed
            /// to the parser, and while it stays false another receive is queued on the same Job.
            /// </summary>
            public bool EndOfTransmision = false;
            public int BufferSize
            {
                get => Buffer.Length;
                // Setting the size allocates a new buffer and sets ExpectedBytes to the same
                // value; a negative size becomes 0, so BufferSize = -5 gives an empty Buffer and
                // ExpectedBytes 0.
                set
                {
                    if (value < 0)
                        value = 0;
                     Buffer = new byte[value];
                    ExpectedBytes = value;
                }
            }
        }
        /// <summary>
        /// Size given to each Job's buffer; both Listen overloads overwrite it with their
        /// buffersize argument, 64000 by default.
        /// </summary>
        private int JobBufferSize = 64;



        /// <summary>
        /// Static, so an entry added by one instance is found, replaced or closed by any other that
        /// uses the same port number.
        /// </summary>
        public static Dictionary<int, Socket> Sockets = new Dictionary<int, Socket>();

        /// <summary>
        /// a callback that gets called when a job request is received
        /// </summary>
        public Action<Job> JobCheckIn;
        public int Port;
        public string IP;
        /// <summary>
        /// Set by the built-in parser when the EndCommand text arrives and by the remote Listen
        /// when starting a connect throws.
        /// </summary>
        public bool Done = false;
        public Action<Transmission> Parser;
		public Action OnConnect;
        public Generic Input = new Generic();

        /// <summary>
        /// Both flags are read by the loop in either Listen overload: continueListening ends the
        /// loop, and skipListening keeps it from starting another accept or connect while a
        /// connection is being served.
        /// </summary>
        private bool continueListening = true;
        private bool skipListening = false;
        /// <summary>
        /// The local listening socket; StopListening closes it, which wakes the pending accept.
        /// </summary>
        private Socket listener;
        public Communicator()
        {
            
            Globals.MyConsole.StateDefaults(ConsoleColor.Black, ConsoleColor.Black);
        }
        /// <summary>
        /// Input keeps the empty instance from its initializer; a null parser leaves Parser unset,
        /// so GetParser falls back to the built-in one.
        /// </summary>
        public Communicator(int port, string ip, Action<Transmission> parser = null)
        {
            Port = port;
            IP = ip;
            if (parser != null)
                Parser = parser;
        }
        /// <summary>
        /// A null input is replaced by an empty one, so Input is not null after construction.
        /// </summary>
        public Communicator(int port, string ip = null, Generic input = null)
        {
            Port = port;
            IP = ip;
            Input = input ?? new Generic();
        }
        /// <summary>
        /// Closing the listener completes the pending BeginAccept, so Connected runs, sets MainTask
        /// before its EndAccept throws and is caught, and the accept loop wakes to find
        /// continueListening false.
        /// </summary>
        public void StopListening()
        {
            continueListening = false;
            listener?.Close();
            Close(Port);
        }
        /// <summary>
        /// MainTask holds a Listen loop until a callback takes the connection; Receiving holds a
        /// serving loop until RecursiveRead finishes or gives up the current Job.
        /// </summary>
        ManualResetEvent MainTask = new ManualResetEvent(false);
        AutoResetEvent Receiving = new AutoResetEvent(false);
        
        /// <summary>
        /// Listens locally
        /// </summary>
        public void Listen(bool replace = false, bool nonstop = true, int buffersize = 64000, bool closeonfinish = true)
        {
           
            this.JobBufferSize = buffersize;
            // The MyIP setting wins over the address from Globals.MyIP(); the value must parse as
            // an IP address, or IPAddress.Parse throws to the caller here, before the try block.
            string myIP = Globals.MySetting("MyIP", Globals.MyIP());
            IPAddress ipAddress = IPAddress.Parse(myIP);
            IPEndPoint _endpoint = new IPEndPoint(ipAddress.Address, Port);
            // With a socket already registered under Port and replace false, nothing is bound and
            // no task is started.
            if (GetSocket(Port) != null && !replace) // > Avoid being double-parsed
                return;

            try
            {
                WriteLine("Async-listening at " + myIP + ":" + Port);

                {
                    Socket _handler = new Socket(ipAddress.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                    _handler.Bind(_endpoint);
                    // Up to 100 pending connections are queued by the system while one is being
                    // served.
                    _handler.Listen(100);
                    listener = _handler;

                    // The loop runs on a task so Listen returns right after binding; a bind or
                    // listen failure is caught below and logged, and then no task exists.
                    Task.Factory.StartNew(() =>
                    {
                        while (continueListening)
                        {

                            if (skipListening == false)
                                try
                                {
                                    // Reset before each accept so WaitOne blocks until Connected
                                    // calls Set for this accept, not an earlier one.
                                    MainTask.Reset();


                                        WriteLine("Waiting for connection at " + myIP + ":" + Port);
                                        _handler.BeginAccept(
                                                            new AsyncCallback(Connected),
                                                            _handler);
                                        MainTask.WaitOne();

                                    WriteLine("Transmission done >> " + DateTime.Now);

                                }
                                catch (Exception e)
                                {
                                    WriteLine("ERROR: " + e.ToString());
                                }
                        }

                        // Reached only after continueListening turns false, which StopListening or
                        // a failed remote connect does.
                        if (closeonfinish)
                            Close(Port);
                    });

                }

            }
            catch (Exception e)
            {
                WriteLine("ERROR: " + e.ToString());
            }
        }

        /// <summary>
        /// Listens remotely
        /// </summary>
        public void Listen(EndPoint remoteendpoint, bool nonstop = true, int buffersize = 64000, bool closeonfinish = true)
		{
			
			this.JobBufferSize = buffersize;

			// Always IPv4, whatever the family of remoteendpoint, and this one socket object is
			// used for every connect attempt of the loop.
			Socket sok = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			Task.Factory.StartNew(() =>
			{
				while (continueListening)
				{

					if (!skipListening)
						try
						{
							MainTask.Reset();
                            
                            // ConnectRemote calls MainTask.Set before EndConnect, so the loop
                            // wakes whether the connect succeeded or failed.
                            sok.BeginConnect(
                                                remoteendpoint,
                                                new AsyncCallback(ConnectRemote),
                                                sok);
                            MainTask.WaitOne();
                        }
						catch (Exception e)
						{
							WriteLine("ERROR: " + e.ToString());
                            // A synchronous failure ends the loop for good and marks the instance
                            // Done.
                            continueListening = false; Done = true;
                        }
				}

				if (closeonfinish)
					Close(Port);
			});
			
		}
        /// <summary>
        /// Serves one outgoing connection the same way Connected serves an accepted one, under the
        /// same static lock and with the same receive loop.
        /// </summary>
        private void ConnectRemote(IAsyncResult ar)
		{
			try
			{
                lock (connectionLock)
                {
                    // Set before MainTask wakes the loop, so the loop starts no other connect
                    // while this connection is served; finally clears it on every exit.
                    skipListening = true;
                    MainTask.Set();
                    Socket sokHandler = (Socket)ar.AsyncState;
                    sokHandler.EndConnect(ar);
                    WriteLine($"Connected to {sokHandler.RemoteEndPoint} #{DateTime.Now}");
                    // The instance's Port becomes the local port of this connection, so Send,
                    // Socket and Close address this socket from now on.
                    Port = ((IPEndPoint)sokHandler.LocalEndPoint).Port;
                    // AddSocket closes and replaces any socket already registered under that port.
                    AddSocket(Port, sokHandler);
                    // OnConnect runs on the callback thread inside the lock, before any data is
                    // received.
                    OnConnect?.Invoke();

                    while (sokHandler != null && sokHandler.Connected)
                    {
                        Receiving.Reset();
                        Job newjob = new Job();
                        newjob.BufferSize = this.JobBufferSize;
                        newjob.Handler = sokHandler;
                        sokHandler.BeginReceive(newjob.Buffer, 0, newjob.BufferSize, SocketFlags.None, new AsyncCallback(RecursiveRead), newjob);
                        Receiving.WaitOne();

                        // An empty Data means the peer closed, the receive failed or the socket
                        // was closed before a first chunk arrived, and the connection is no longer
                        // served.
                        if (newjob.Data.Count == 0)
                            break;
                    }
                    // Leaving the loop, normally or by break, closes the socket and removes it
                    // from the map.
                    Close(Port);
                }
			}
			catch (Exception e)
			{
				WriteLine("ERROR: " + e.ToString());
			}
			finally
			{
				skipListening = false;
			}

        }
		/// <summary>
		/// Static, so across all instances only one connection is served at a time; a second
		/// Connected or ConnectRemote blocks here until the first connection ends.
		/// </summary>
		private static object connectionLock = new object();
        /// <summary>
        /// Accept callback that stays inside until its connection ends, receiving one Job per
        /// message.
        /// </summary>
        private void Connected(IAsyncResult ar)
        {
            try
            {
                lock (connectionLock)
                {
                    skipListening = true;
                    MainTask.Set();
                    // The out values are discarded; only the accepted socket is kept.
                    Socket sokHandler = ((Socket)ar.AsyncState).EndAccept(out _, out _, ar);
                    Globals.Print($"Incoming connection from {sokHandler.RemoteEndPoint} #{DateTime.Now}", ConsoleColor.Black, ConsoleColor.Black);
                    // For an accepted socket the local port equals the listening port, so the
                    // entry under the listening port now points to this connection.
                    Port = ((IPEndPoint)sokHandler.LocalEndPoint).Port;
                    AddSocket(Port, sokHandler);

                    OnConnect?.Invoke();

                    while (sokHandler != null && sokHandler.Connected)
                    {
                        // Each pass creates a fresh Job sized by JobBufferSize and waits until
                        // RecursiveRead sets Receiving, so messages are received one after another
                        // and each Data starts empty.
                        Receiving.Reset();
                        Job newjob = new Job();
                        newjob.BufferSize = this.JobBufferSize;
                        newjob.Handler = sokHandler;
                        sokHandler.BeginReceive(newjob.Buffer, 0, newjob.BufferSize, SocketFlags.None, new AsyncCallback(RecursiveRead), newjob);
                        Receiving.WaitOne();

                        if (newjob.Data.Count == 0)
                            break;
                    }
                    Close(Port);
                }


            }
            catch (Exception e)
            {
                WriteLine("ERROR: " + e.ToString());
            }
            finally
            {
                skipListening = false;
            }
        }

        /// <summary>
        /// Receive callback. Each chunk is appended to job.Data and JobCheckIn decides whether the
        /// message is complete; if not, another receive is queued on the same Job. Receiving is set
        /// on completion, on an error, on a socket closed locally and when no data arrived.
        /// </summary>
        private void RecursiveRead(IAsyncResult ar)
        {
            WriteLine($"Receiving data #{DateTime.Now}");
            Job job = (Job)ar.AsyncState;// get the job object
            Socket sokHandler = job.Handler;

            // A socket closed locally ends the serving loop like a closed peer.
            if (sokHandler == null || !sokHandler.Connected)
            {
                Receiving.Set();
                return;
            }

            try
            {
                // EndReceive throws when the socket was closed or reset, and then the Job is given
                // up.
                job.BytesRead = sokHandler.EndReceive(ar); 
            }
            catch (Exception e)
            {
				WriteLine(e);
                Receiving.Set();
                return;
            }

            if (job.BytesRead > 0)
            {
                // Only the first BytesRead bytes of Buffer are new; a 64000-byte buffer that got
                // 12 bytes adds just those 12.
                job.Data.AddRange(job.Buffer.ToList().GetRange(0, job.BytesRead));
            }
            // A read of no bytes is a closed peer: an unfinished message is dropped.
            if (job.BytesRead == 0)
            {
                this.Receiving.Set();
                return;
            }

            // Called without a null check, so JobCheckIn must be assigned before a connection is
            // served; it sees Data with every chunk so far and decides by setting
            // EndOfTransmision.
            this.JobCheckIn(job);

            if (job.EndOfTransmision)
            {
                Globals.Print($"Finalized reception #{DateTime.Now}", ConsoleColor.Black, ConsoleColor.Black);
                Globals.Print($"Bytes recieved: {job.Data.Count} #{DateTime.Now}", ConsoleColor.Black, ConsoleColor.Black);

                // The Transmission carries the peer's address and port, unlike ReadSocket, which
                // stores the map key.
                IPEndPoint remote = (IPEndPoint)sokHandler.RemoteEndPoint;
                
                Transmission trans = new Transmission("");
                trans.Bytes = job.Data.ToArray();
                trans.IP = remote.Address.ToString();
                trans.Port = remote.Port;
                trans.ReceptionDate = DateTime.UtcNow;
                trans.RequestDate = job.OpenDate;
                // With no arguments GetParser gives Parser or, if that is null, the built-in
                // parser with no pars.
                GetParser()?.Invoke(trans);

                // Set only after the parser returns, so the next message is not received until
                // parsing ends.
                Receiving.Set();
            }
            else
            {
                // The same Buffer is reused; earlier chunks are already copied into Data.
                sokHandler.BeginReceive(job.Buffer, 0, job.BufferSize, SocketFlags.None, new AsyncCallback(RecursiveRead), job);
            }
        }

        /// <summary>
        /// Looks up the map entry for this instance's current Port, null when there is none.
        /// </summary>
        public Socket Socket => GetSocket(Port);

        /// <summary>
        /// Picks the handler for a finished Transmission: the parser argument, else the Parser
        /// field, else the built-in one below.
        /// </summary>
        public Action<Transmission> GetParser(Action<Transmission> parser = null, params string[] pars)
        {
            Action<Transmission> thisparser = (Transmission trans) =>
            {
                string body = trans.Data;
                // Text equal to Input's EndCommand value only sets Done; other text that is a key
                // of Input runs the logic stored under it and sends each resulting string back
                // through this instance.
                if (body == (string)this.Input.Get("EndCommand"))
                    this.Done = true;
                else
                {
                    if (Input.ContainsKey(trans.Data))
                    {
                        // pars come from the GetParser call; RecursiveRead passes none.
                        string[] dataouts = Globals.RunLogic((string)Input[trans.Data], pars);
                        foreach (var dataout in dataouts)
                            Send(dataout, 30000, false);
                    }
                }
            };

            if (parser == null)
                parser = Parser;

            return parser != null ? parser : thisparser;
        }
    
        /// <summary>
        /// Encoding.ASCII turns each character outside ASCII into '?', so non-ASCII text is not
        /// sent as written.
        /// </summary>
        public string Send(string dataout, int timeout = 30000, bool close = false) => Send(Encoding.ASCII.GetBytes(dataout), timeout, close);
        /// <summary>
        /// Doesn't throw: success returns "OK" and any exception returns "ERROR:" followed by its
        /// text.
        /// </summary>
        public string Send(byte[] dataout, int timeout = 30000, bool close = false)
        {
            try
            {

                {
					Socket sok = GetSocket(Port);
					// With no socket under Port, a new one is connected to IP and Port and
					// registered under Port; timeout is used only then.
					if (sok == null)
						sok = CreateSocket(IP, Port, timeout);
					
                    sok?.Send(dataout);
                    Globals.Print("Sent to:" + $"{sok.RemoteEndPoint}", ConsoleColor.Black, ConsoleColor.Black);

                    if (close)
                        Close(Port);
				}
                return "OK";
            }
            catch (Exception e)
            {
                return "ERROR:" + e.ToString();
            }
        }
        /// <summary>
        /// Connects synchronously, blocking the caller, and lets DNS or connect failures throw to
        /// it; the map key is the remote port, while Connected and ConnectRemote key by the local
        /// port.
        /// </summary>
        public static Socket CreateSocket(string ip, int port, int timeout = 30000)
        {
            // Uses the first resolved address only, with a socket of its address family.
            IPEndPoint remoteEP = new IPEndPoint(Dns.GetHostEntry(ip).AddressList[0], port);
            // Create a TCP/IP  socket.
            Socket sok = new Socket(remoteEP.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            // The timeouts are in milliseconds and bound later blocking calls such as Receive in
            // ReadSocket.
            sok.ReceiveTimeout = timeout; sok.SendTimeout = timeout;
            sok.Connect(remoteEP);
            // Registered once connected, so a failed connect leaves nothing in the map.
            AddSocket(port, sok);
            return sok;
        }
        /// <summary>
        /// Starts a TcpListener on the configured local address and returns it, or logs and returns
        /// null when the address doesn't parse or the port can't be bound; the listener is not put
        /// in the socket map.
        /// </summary>
        public static TcpListener CreateListener(int port)
        {
            try
            {
                string myIP = Globals.MySetting("MYIP", Globals.MyIP());
                IPAddress ipAddress = IPAddress.Parse(myIP);
                TcpListener listener = new TcpListener(ipAddress, port);
                listener.Start();
                WriteLine($"Listening at {myIP}:{port}");

                return listener;
            }
            catch (Exception e)
            {
                WriteLine("ERROR: " + e.ToString());
            }
            return null;
        }
        /// <summary>
        /// Blocking read of a registered socket until the peer closes it or a chunk is exactly
        /// "\r\n". With the default buffer of 1536 bytes, a "\r\n" that arrives together with other
        /// data in the same chunk does not end the read. Returns null if no socket is registered, no
        /// bytes arrived or a receive failed.
        /// </summary>
        public static Transmission ReadSocket(int port, bool close = false, DateTime? opendate = null, int buffersize = 1024*3/2)
        {
            // RequestDate defaults to the time of this call.
            if (opendate == null)
                opendate = DateTime.UtcNow;

            Socket sok = GetSocket(port);
            if (sok == null)
                return null;

            WriteLine("Remote EndPoint:" + $"{sok.RemoteEndPoint}");
            // Taken before reading, since a socket closed below no longer reports its endpoint.
            string remoteip = (sok.RemoteEndPoint as IPEndPoint)?.Address.ToString();
            byte[] data = new byte[0];

            byte[] bytes = new byte[buffersize];
            int len = 0, datalen = 0;
            while (true)
            {
                try
                {
                    // Blocks until data arrives, the peer closes or the socket's ReceiveTimeout
                    // passes; a socket from CreateSocket times out after 30000 ms by default.
                    datalen = sok.Receive(bytes);
                    len += datalen;
                    if (datalen == 0)
                        break;
                    String retdata = Encoding.ASCII.GetString(bytes, 0, datalen);
                    // The bytes that end the read are kept, so "OK" then "\r\n" in two chunks
                    // returns the four bytes "OK\r\n".
                    data = data.Concat(bytes.Take(datalen)).ToArray();

                    if (retdata == "\r\n")
                        break;
                }
                catch (Exception e)
                {
                    // Any receive error, a timeout included, closes the socket, removes it from
                    // the map and returns null: a part of a message is not a transmission.
                    WriteLine("ERROR: " + e.ToString());
                    Close(port);
                    return null;
                }
            }

            if (close)
                Close(port);

            // len counts every byte received, so null here means the peer closed before sending
            // anything.
            if (len == 0)
                return null;

           
                Transmission command = new Transmission("");
                command.Bytes = data.ToArray();
                command.IP = remoteip;
                // The map key given by the caller, not the peer's port.
                command.Port = port;
                command.ReceptionDate = DateTime.UtcNow;
                command.RequestDate = opendate.Value;

            return command;
        }
        /// <summary>
        /// With replace false, an existing entry is kept and the new socket is dropped without
        /// being closed; with replace true, the existing socket is closed.
        /// </summary>
        public static void AddSocket(int port, Socket sok, bool replace = true)
        {
            // Monitor locks are reentrant, so the nested GetSocket and Close calls on the same
            // thread take the Sockets lock again without blocking.
            lock (Sockets)
            {
                if (GetSocket(port) != null)
                    if (replace)
                        Close(port);
                    else
                        return;

                Sockets.Add(port, sok);
            }
        }
        /// <summary>
        /// Returns null for an unregistered port.
        /// </summary>
        public static Socket GetSocket(int port)
        {
            lock (Sockets)
            {
                if (!Sockets.ContainsKey(port))
                    return null;

                return Sockets[port];
            }
        }
		/// <summary>
		/// Returns true whether or not a socket was registered; false only if closing, disposing or
		/// removing throws.
		/// </summary>
		public static bool Close(int port)
		{
            try
			{
                lock (Sockets)
                {
                    if (Sockets.ContainsKey(port))
                    {
                        Socket sok = GetSocket(port);

                        // A socket that is no longer connected can't be shut down; it is still
                        // closed and taken out of the map.
                        try
                        {
                            sok.Shutdown(SocketShutdown.Both);
                            // Disconnect(true) prepares the socket for reuse, but it is closed
                            // right after.
                            sok.Disconnect(true);
                        }
                        catch (Exception) { }
                        sok.Close();
                        sok.Dispose();
                        Sockets.Remove(port);
                        WriteLine($"Socket on port {port} closed #" + DateTime.Now);
                    }
                }
                return true;
			}
			catch (Exception)
			{
                return false;
			}
		}
	}
}
