/*
 * Uploads a .rad firmware file to the central over HTTP in 1024-byte chunks. OpenFile must run
 * first: it loads the chosen file into LoadedFile, which LoadFirmware then splits into packets.
 * Each packet carries an id, size, flag byte, data and a CRC from ComputeCRC32. SendPostPacket
 * posts each packet, LoadFirmware retries it on transient failures, and the caller's progress
 * callback is told how many bytes have been accepted.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace ConfigCentral.Controller
{
    static class FirmwareUpdate
    {
        private const int PACKET_SIZE = 1024;
        /// <summary>
        /// Set by OpenFile. LoadFirmware reads its Length at once, so the file must be loaded
        /// first.
        /// </summary>
        public static byte[] LoadedFile;
        /// <summary>
        /// Returns only the file name without its path, or an empty string when the dialog is
        /// cancelled. In that case LoadedFile keeps its previous contents.
        /// </summary>
        public static string OpenFile()
        {
            string file_name = String.Empty;            
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = "RAD files (*.rad)|*.rad";
                openFileDialog.FilterIndex = 1;
                openFileDialog.RestoreDirectory = false;
                openFileDialog.Multiselect = false;
                openFileDialog.Title = "Selecione um arquivo .rad";
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    file_name = openFileDialog.SafeFileName;
                    LoadedFile = File.ReadAllBytes(openFileDialog.FileName);                                        
                }
            }
            return file_name;
        }

        /// <summary>
        /// Blocks the calling thread until the whole file is sent. Returns 1 on success and -1 for
        /// an empty file, an "ERR" reply, or too many failed sends in a row.
        /// </summary>
        public static int LoadFirmware(string ipAddress, Action<int, int> updateProgressBar, string password)
        {            
            int packet_size;
            // One buffer is reused for every packet: 5 header bytes, up to 1024 data bytes and 4
            // CRC bytes.
            byte[] packet = new byte[PACKET_SIZE + 9];
            byte[] CRC32;
            int data_size = LoadedFile.Length;
            int packet_id = 0;
            int count_fail = 5;
            if (data_size == 0)
            {
                return -1;
            }
            while (data_size > 0)
            {
                packet_size = (data_size > PACKET_SIZE) ? PACKET_SIZE : data_size;
                //packet id
                packet[0] = (byte)(packet_id & 0xFF);
                packet[1] = (byte)((packet_id >> 8) & 0xFF);
                //packet size
                packet[2] = (byte)(packet_size & 0xFF);
                packet[3] = (byte)((packet_size >> 8) & 0xFF);
                // The flag byte is 1 on the last packet. On the first packet of a multi-packet
                // file it is twice the number of 4096-byte blocks: 10000 bytes gives ceil(2.44) =
                // 3, so 6. Middle packets keep the value left in the reused buffer from packet 0.
                if (data_size == packet_size)
                {
                    packet[4] = 1; //last_packet
                }
                else if (packet_id == 0) {
                    packet[4] = (byte)((Math.Ceiling(LoadedFile.Length / 4096d) * 2));
                }
                //data copy
                System.Buffer.BlockCopy(LoadedFile, PACKET_SIZE * packet_id, packet, 5, packet_size);
                //CRC calc
                CRC32 = ComputeCRC32(packet, packet_size + 5);
                System.Buffer.BlockCopy(CRC32, 0, packet, packet_size + 5, 4);
                //send packet
                int response = Task.Run(async () => await SendPostPacket(ipAddress, packet, packet_size + 9, password)).Result;
                if (response == 1)
                {
                    data_size -= packet_size;
                    packet_id++;
                    updateProgressBar(LoadedFile.Length - data_size, LoadedFile.Length);
                    System.Threading.Thread.Sleep(50);
                    // The retry budget starts at 5 and is raised to 10 after any success. So
                    // before the first success the sixth failed send in a row ends the upload, and
                    // after it the eleventh does.
                    count_fail = 10;
                }
                else if ( response == 0)
                {
                    if (count_fail > 0) count_fail--;
                    else return -1;
                    // The same packet is resent after a one-second pause, since packet_id and
                    // data_size are unchanged.
                    System.Threading.Thread.Sleep(1000);
                }
                else return -1;
            }

            return 1;
        }

        /// <summary>
        /// Returns 1 for status 200 with any body other than "ERR", and -1 for 200 with "ERR".
        /// Returns 0 for a network exception or any other status, which LoadFirmware treats as
        /// retryable.
        /// </summary>
        private static async Task<int> SendPostPacket(string ipAddress, byte[] data, int length, string password)
        {
            byte[] data_in;
            // Copies only when the buffer is longer than length, so the posted content holds
            // exactly the packet.
            if (data.Length != length)
            {
                data_in = new byte[length];
                System.Buffer.BlockCopy(data, 0, data_in, 0, length);
            } else data_in = data;
            var byteContent = new ByteArrayContent(data_in);
            using (var client = new HttpClient())
            {
                HttpResponseMessage response;
                try
                {
                    response = await client.PostAsync("http://" + ipAddress + "/upload.cgi?p="+ password, byteContent);
                }
                catch (Exception e)
                {
                    Utils.Utils.Log(e.Message);
                    return 0;
                }  
                string responseString = await response.Content.ReadAsStringAsync();
                if (response?.StatusCode == System.Net.HttpStatusCode.OK ) {
                    if (responseString == "ERR") {
                        return -1;
                    }
                    return 1;
                }
                return 0;
            }
        }
        private static uint[] CRC32_Table;
        /// <summary>
        /// Table-driven CRC-32 over the first length bytes, most significant bit first, starting
        /// from 0xFFFFFFFF with no final inversion. The result is written big-endian, with CRC32[0]
        /// holding the top byte.
        /// </summary>
        private static byte[] ComputeCRC32(byte[] data_in, int length)
        {
            var CRC32 = new byte[4];
            uint CRC;

            MakeCRC32Table();
            CRC = 0xFFFFFFFF;
            for (var i = 0; i < length; i++)
            {
                // The top byte of the register XOR the next input byte selects the table entry.
                CRC = (CRC << 8) ^ CRC32_Table[(((CRC ^ (data_in[i] << 24)) >> 24) & 0xFF)];
            }
            for (var j = 0; j < 4; j++)
            {
                CRC32[3 - j] = (byte)((CRC >> (8 * j)) & 0xFF);
            }
            return CRC32;
        }
        /// <summary>
        /// Builds the 256-entry table once, on first use. Each entry starts as its index shifted
        /// into the top byte, then goes through eight steps of shift-left, XOR-ing in the
        /// polynomial whenever the top bit was set.
        /// </summary>
        private static void MakeCRC32Table()
        {
            if (CRC32_Table == null)
            {
                CRC32_Table = new uint[256];
                uint crcreg;

                for (int i = 0; i < 256; i++)
                {
                    crcreg = (uint)(i << 24);
                    for (int j = 0; j < 8; j++)
                    {
                        if ((crcreg & 0x80000000) != 0)
                        {
                            crcreg = (crcreg << 1) ^ 0x04C11DB7;
                        }
                        else
                            crcreg <<= 1;
                    }
                    CRC32_Table[i] = crcreg;
                }
            }
        }
    }
}
