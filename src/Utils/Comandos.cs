using System;
using System.Collections.Generic;

namespace ConfigCentral.Utils
{
    public static class Comandos
    {
        /// <summary>
        /// Frames a request built by the controllers (command, subcommand, length, four zero
        /// bytes, data) for the TCP connection: the start byte 0x02, then the number of body bytes
        /// as a 4-byte little-endian integer, then the body. The panel shares this port with its
        /// web server and tells a frame from an HTTP request by the start byte; the length lets it
        /// read several frames from one connection. Replies come back unframed.
        /// </summary>
        public static byte[] MontaPacoteGetSet(List<byte> pacote)
        {
            List<byte> frame = new List<byte>(pacote.Count + 5) { 0x02 };
            frame.AddRange(BitConverter.GetBytes(pacote.Count));
            frame.AddRange(pacote);
            return frame.ToArray();
        }
    }
}
