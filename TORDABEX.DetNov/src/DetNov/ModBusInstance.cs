using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using TORDABEX.DetNov.Resources;

namespace TORDABEX.DetNov
{
    /// <summary>
    /// Modbus TCP client of a DetNov panel. Register map: 0 the panel model, 1-4 expansions,
    /// 5-8 sounders, 9-10 inputs, 11 fault relay, 12 the key register, 13 alarm relay, 14 power
    /// supply, 15-27 zones. Each request is answered on the connection that Connect opened, which
    /// is then closed.
    /// </summary>
    public class ModBusInstance
    {
        private const int RegisterCount = 28;
        public const int KeyRegister = 12;
        private const byte UnitId = 1;
        private const int TimeoutMilliseconds = 3000;
        private TcpClient _client;
        private ushort _transaction;

        /// <summary>
        /// False when the panel can't be reached.
        /// </summary>
        public bool Connect(string ip, int port)
        {
            var client = new TcpClient { ReceiveTimeout = TimeoutMilliseconds, SendTimeout = TimeoutMilliseconds };
            try
            {
                if (!client.ConnectAsync(ip, port).Wait(TimeoutMilliseconds))
                {
                    client.Close();
                    return false;
                }
            }
            catch (AggregateException)
            {
                client.Close();
                return false;
            }
            _client = client;
            return true;
        }

        /// <summary>
        /// One record per register (read holding registers, function 3).
        /// </summary>
        public List<ModBusRecord> GetRegisters()
        {
            byte[] answer = Request(3, 0, RegisterCount);
            return Enumerable.Range(0, RegisterCount).Select(n => new ModBusRecord
            {
                RecordNumber = n,
                RecordType = TypeOf(n),
                Description = DescriptionOf(n),
                LeftValue = answer[2 + n * 2],
                RightValue = answer[3 + n * 2],
            }).ToList();
        }

        /// <summary>
        /// Writes the key to the key register (write single register, function 6).
        /// </summary>
        public void SendKey(int key)
        {
            Request(6, KeyRegister, key);
        }

        private byte[] Request(byte function, int address, int value)
        {
            try
            {
                NetworkStream stream = _client.GetStream();
                _transaction++;
                byte[] frame = { (byte)(_transaction >> 8), (byte)_transaction, 0, 0, 0, 6, UnitId, function, (byte)(address >> 8), (byte)address, (byte)(value >> 8), (byte)value };
                stream.Write(frame, 0, frame.Length);

                byte[] header = Read(stream, 7);
                byte[] pdu = Read(stream, ((header[4] << 8) | header[5]) - 1);
                if (pdu[0] != function)
                    throw new IOException($"The panel refused function {function} at {address}: exception {pdu[1]}.");
                return pdu;
            }
            finally
            {
                _client.Close();
            }
        }

        private static byte[] Read(Stream stream, int count)
        {
            var buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n == 0)
                    throw new IOException("The panel closed the connection.");
                read += n;
            }
            return buffer;
        }

        private static string TypeOf(int record)
        {
            if (record >= 1 && record <= 4) return UIMessagesAndLabels.LIT_expansores;
            if (record >= 5 && record <= 8) return UIMessagesAndLabels.LIT_Sirenas;
            if (record == 9 || record == 10) return UIMessagesAndLabels.LIT_entradas;
            if (record == 11) return UIMessagesAndLabels.LIT_Fault;
            if (record == 13) return UIMessagesAndLabels.LIT_Relay;
            if (record == 14) return UIMessagesAndLabels.LIT_PCUs;
            if (record >= 15) return UIMessagesAndLabels.LIT_zonas;
            return string.Empty;
        }

        private static string DescriptionOf(int record)
        {
            if (record == 0) return "Modelo";
            if (record == KeyRegister) return "Teclas";
            if (record <= 4) return "Expansor " + record;
            if (record <= 8) return "Sirena " + (record - 4);
            if (record <= 10) return "Entrada " + (record - 8);
            if (record >= 15) return "Zona " + (record - 14);
            return TypeOf(record);
        }
    }
}
