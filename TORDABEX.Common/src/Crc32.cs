/*
 * Computes a 32-bit checksum of a sequence using a 256-entry lookup table built once per instance
 * from the generator constant, one table step per element.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORDABEX.Common
{
    public class Crc32
    {
        const UInt32 s_generator = 0xEDB88320;

        private readonly UInt32[] m_checksumTable;

        public Crc32()
        {
            // Entry i is i shifted right eight times, XORed with the generator after each shift
            // that drops a 1 bit.
            m_checksumTable = Enumerable.Range(0, 0x100)
                                .Select(i =>
                                {
                                    var item = (UInt32)i;
                                    for (var processingOrder = 0; processingOrder < 8; ++processingOrder)
                                        item = ((item & 1) != 0) ? (s_generator ^ (item >> 1)) : (item >> 1);

                                    return item;
                                })
                                .ToArray();
        }

        /// <summary>
        /// The register starts at all ones, each element converted to a byte indexes the table with
        /// the register's low byte, and the result is inverted, so an empty sequence gives 0.
        /// </summary>
        public UInt32 Get<T>(IEnumerable<T> byteStream)
        {
            // Convert.ToByte throws for an element outside 0 to 255 or not convertible, such as an
            // int 300, and 0xFFFFFFFF is returned instead.
            try
            {
                // ReSharper disable IntroduceOptionalParameters.Global
                return ~Enumerable.Aggregate(byteStream,
                                             0xFFFFFFFF,
                                             (checksumRegister, currentByte) =>
                                               (m_checksumTable[(checksumRegister & 0xFF) ^ Convert.ToByte(currentByte)] ^ (checksumRegister >> 8)));
                // ReSharper restore IntroduceOptionalParameters.Global
            }
            catch (Exception)
            {
                // Fail with undefined number.
                return 0xFFFFFFFF;
            }
        }
    }
}
