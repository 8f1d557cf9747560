// Stand-in for a DetNov fire panel (a device). It serves Modbus TCP on 127.0.0.1 from a table of
// 28 holding registers (value = left byte * 256 + right byte): read holding registers (3) and write
// single register (6); anything else gets an exception answer. The table can be changed while it
// runs (Set, or "set REGISTER LEFT RIGHT" on its input) and each write is shown and kept in Writes.
// It starts as an idle panel of model 1 (four zones): sounders idle, relays idle, power supply
// right, zones idle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace DetNovPanel
{
    public class PanelServer : IDisposable
    {
        public const int RegisterCount = 28;
        private readonly TcpListener _listener;
        private readonly ushort[] _registers = new ushort[RegisterCount];

        public PanelServer(int port)
        {
            Set(0, 1, 0);
            for (int sounder = 5; sounder <= 8; sounder++)
                Set(sounder, 0, 1);
            for (int zone = 15; zone < RegisterCount; zone++)
                Set(zone, 0, 3);
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Task.Run(Accept);
        }

        /// <summary>
        /// Each write: the register and the value written.
        /// </summary>
        public List<KeyValuePair<int, int>> Writes { get; } = new List<KeyValuePair<int, int>>();

        public static void Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: mono DetNovPanel.exe PORT   (then: set REGISTER LEFT RIGHT | show | quit)");
                return;
            }
            using (var panel = new PanelServer(int.Parse(args[0])))
            {
                Console.WriteLine($"DetNov panel on 127.0.0.1:{args[0]}");
                string line;
                while ((line = Console.ReadLine()) != null && line != "quit")
                {
                    string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 4 && words[0] == "set")
                        panel.Set(int.Parse(words[1]), int.Parse(words[2]), int.Parse(words[3]));
                    for (int register = 0; register < RegisterCount; register++)
                        Console.Write($"{register}={panel._registers[register] >> 8},{panel._registers[register] & 0xFF} ");
                    Console.WriteLine();
                }
            }
        }

        public void Set(int register, int left, int right)
        {
            lock (_registers)
                _registers[register] = (ushort)((left << 8) | right);
        }

        private async Task Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    var header = new byte[7];
                    while (ReadFully(stream, header))
                    {
                        var pdu = new byte[((header[4] << 8) | header[5]) - 1];
                        if (!ReadFully(stream, pdu))
                            return;
                        byte[] answer = Answer(pdu);
                        var frame = new byte[7 + answer.Length];
                        Array.Copy(header, frame, 4);
                        frame[4] = (byte)((answer.Length + 1) >> 8);
                        frame[5] = (byte)(answer.Length + 1);
                        frame[6] = header[6];
                        Array.Copy(answer, 0, frame, 7, answer.Length);
                        stream.Write(frame, 0, frame.Length);
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        private byte[] Answer(byte[] pdu)
        {
            int function = pdu[0];
            int address = (pdu[1] << 8) | pdu[2];
            int value = (pdu[3] << 8) | pdu[4];
            lock (_registers)
            {
                if (function == 3 && address + value <= RegisterCount)
                {
                    var answer = new byte[2 + value * 2];
                    answer[0] = 3;
                    answer[1] = (byte)(value * 2);
                    for (int i = 0; i < value; i++)
                    {
                        answer[2 + i * 2] = (byte)(_registers[address + i] >> 8);
                        answer[3 + i * 2] = (byte)_registers[address + i];
                    }
                    return answer;
                }
                if (function == 6 && address < RegisterCount)
                {
                    _registers[address] = (ushort)value;
                    Writes.Add(new KeyValuePair<int, int>(address, value));
                    Console.WriteLine($"DetNov panel: register {address} written with {value}");
                    return new byte[] { 6, pdu[1], pdu[2], pdu[3], pdu[4] };
                }
            }
            return new byte[] { (byte)(function | 0x80), (byte)(function == 3 || function == 6 ? 2 : 1) };
        }

        private static bool ReadFully(Stream stream, byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n == 0)
                    return false;
                read += n;
            }
            return true;
        }

        public void Dispose()
        {
            _listener.Stop();
        }
    }
}
