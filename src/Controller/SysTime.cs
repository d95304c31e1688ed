/*
 * Builds command packets for the panel's time settings (command byte 0x86) and parses the panel's
 * replies. Each outgoing list starts with a 10-byte header: command, subcommand, size byte, four
 * zero bytes and three password bytes. Subcommand-specific data follows, and each builder hands
 * the list to Comandos.MontaPacoteGetSet for framing. Values to send come from the static Param
 * class. Replies to get subcommands 0x02 and 0x04 are stored by AddRespGetCmd in two static
 * buffers. Rec_SysTime_Param later copies them into a Configurador, and Set_SysTimeBck turns them
 * back into set commands.
 */
using ConfigCentral.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace ConfigCentral.Controller
{
    class SysTime
    {
        /// <summary>
        /// Static holder, shared by all callers, for the values that Set_SysTime sends;
        /// systime_Timestamp_update decides whether subcommand 0x01 builds a packet at all.
        /// </summary>
        public class Param
        {
            public static bool systime_Timestamp_update;

            public static bool systime_DaylightSaving { get; set; }
            public static string systime_NtpUrl { get; set; }
            public static int systime_Timezone { get; set; }
            public static DateTime systime_Timestamp { get; set; }
        }

        /// <summary>
        /// Subcommands of replies to get requests (0x02, 0x04) and of set commands (0x01, 0x03,
        /// 0x05); the set subcommands 0x03 and 0x05 are each one above their matching reply.
        /// </summary>
        public static int[] comandosGetArray = { 0x02, 0x04 };
        public static int[] comandosSetArray = { 0x01, 0x03, 0x05 };

        /// <summary>
        /// Last reply received for 0x02 (NTP URL) and for 0x04 (timezone and DST), kept until the
        /// next reply of the same kind overwrites it.
        /// </summary>
        public static byte[] dataGetSysTime0;
        public static byte[] dataGetSysTime1;

        /// <summary>
        /// Builds the get request with subcommand 0x00. Size 3 covers only the three password
        /// bytes, matching the count-minus-7 rule of the set builders. Returns an empty array on
        /// failure.
        /// </summary>
        public static byte[] Get_SysTime(string senha)
        {
            try
            {
                // The result is discarded: the call only makes a non-numeric password throw and
                // fall into the catch before any packet is built.
                Convert.ToInt32(senha);
                List<byte> data = new List<byte>();

                data.Add(0x86);
                data.Add(0x00);     // SubCommand
                data.Add(0x03);     // Size
                data.Add(0x00);
                data.Add(0x00);
                data.Add(0x00);
                data.Add(0x00);
                data.Add(Utils.Utils.RetornaByteSenha(1, senha));   // Password
                data.Add(Utils.Utils.RetornaByteSenha(2, senha));   // Password
                data.Add(Utils.Utils.RetornaByteSenha(3, senha));   // Password

                return Comandos.MontaPacoteGetSet(data);

            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return new byte[0];
            }
        }

        /// <summary>
        /// Builds a set command for subcommand 0x01 (timestamp), 0x03 (NTP URL) or 0x05 (timezone
        /// and DST); any other value gets the header and password only. Returns null when the
        /// timestamp flag is clear or on failure, whereas Get_SysTime returns an empty array.
        /// </summary>
        public static byte[] Set_SysTime(string senha, int subcomando)
        {
            try
            {
                UInt32 timestamp = 0;
                Convert.ToInt32(senha);
                List<byte> data = new List<byte>();

                data.Add(0x86);
                data.Add((byte)subcomando); // SubCommand
                data.Add(0x00);     // Size
                data.Add(0x00);
                data.Add(0x00);
                data.Add(0x00);
                data.Add(0x00);
                data.Add(Utils.Utils.RetornaByteSenha(1, senha));   // Password
                data.Add(Utils.Utils.RetornaByteSenha(2, senha));   // Password
                data.Add(Utils.Utils.RetornaByteSenha(3, senha));   // Password

                switch (subcomando)
                {
                    case 0x01:
                        if (Param.systime_Timestamp_update)
                        {
                            // Seconds since 1970-01-01 of Param.systime_Timestamp, shifted by (11
                            // − timezone) hours: timezone 8 adds 3 × 3600 = 10800 s. A timezone
                            // above 11 makes the unsigned arithmetic wrap, which amounts to
                            // subtracting the hours. The bytes follow least-significant first,
                            // giving a size of 7.
                            timestamp = (UInt32)Param.systime_Timestamp.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
                            timestamp += (UInt32)(11 - Param.systime_Timezone) * 3600;
                            data.Add((byte)(timestamp & 0xFF));
                            data.Add((byte)((timestamp >> 8) & 0xFF));
                            data.Add((byte)((timestamp >> 16) & 0xFF));
                            data.Add((byte)((timestamp >> 24) & 0xFF));
                        }
                        else
                            return null;
                        break;
                    case 0x03:
                        // The URL goes out as ASCII plus a NUL terminator, so a URL "pool" gives
                        // size 3 + 4 + 1 = 8. A null URL throws into the catch.
                        data.AddRange(Encoding.ASCII.GetBytes(Param.systime_NtpUrl));
                        data.Add(0x00);
                        break;
                    case 0x05:
                        // The timezone is cast straight to a byte, followed by 1 or 0 for DST,
                        // giving size 5.
                        data.Add((byte)(Param.systime_Timezone));
                        data.Add((byte)(Param.systime_DaylightSaving ? 0x01 : 0x00));
                        break;
                }

                // Fill the size of the package
                data[2] = (byte)(data.Count() - 7);

                return Comandos.MontaPacoteGetSet(data);

            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }


        /// <summary>
        /// Builds subcommand 0x06 with no payload, so its size is 3; returns null on failure.
        /// </summary>
        public static byte[] Systime_Reset(string senha)
        {
            try
            {
                Convert.ToInt32(senha);
                List<byte> data = new List<byte>();

                data.Add(0x86);
                data.Add(0x06);     // SubCommand
                data.Add(0x00);     // Size
                data.Add(0x00);
                data.Add(0x00);
                data.Add(0x00);
                data.Add(0x00);
                data.Add(Utils.Utils.RetornaByteSenha(1, senha));   // Password
                data.Add(Utils.Utils.RetornaByteSenha(2, senha));   // Password
                data.Add(Utils.Utils.RetornaByteSenha(3, senha));   // Password

                data[2] = (byte)(data.Count() - 7);

                return Comandos.MontaPacoteGetSet(data);

            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }



        /// <summary>
        /// Turns a stored get reply into the matching set command by adding one to its subcommand.
        /// A 0x02 reply becomes a 0x03 NTP URL set, and a 0x04 reply becomes a 0x05 timezone/DST
        /// set. Other subcommands produce the header and password only. Returns an empty array on
        /// failure, for example when the reply is shorter than its size byte claims.
        /// </summary>
        public static byte[] Set_SysTimeBck(string senha, byte[] data)
        {
            try
            {
                // Defines the respVal + 1, as it's the respective set command SubCommand
                int respVal = data[1] + 1;
                int size = 0;
                List<byte> bytelist = new List<byte>();
               
                bytelist.Add(0x86);
                bytelist.Add((byte)respVal); // SubCommand
                bytelist.Add(0x00);     // Size
                bytelist.Add(0x00);
                bytelist.Add(0x00);
                bytelist.Add(0x00);
                bytelist.Add(0x00);
                bytelist.Add(Utils.Utils.RetornaByteSenha(1, senha));   // Password
                bytelist.Add(Utils.Utils.RetornaByteSenha(2, senha));   // Password
                bytelist.Add(Utils.Utils.RetornaByteSenha(3, senha));   // Password

                switch (respVal)
                {
                    case 0x03:
                        // Reply payloads start at index 7 with no password bytes, so data[2] bytes
                        // are copied from there and a NUL is appended, as in Set_SysTime.
                        size = data[2];
                        for (int i = 0; i < size; i++)
                        {
                            bytelist.Add(data[7+i]);
                        }
                        bytelist.Add(0x00);
                        break;
                    case 0x05:
                        bytelist.Add(data[7]);
                        bytelist.Add(data[8]);
                        break;
                }                

                bytelist[2] = (byte)(bytelist.Count() - 7);

                return Comandos.MontaPacoteGetSet(bytelist);

            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando: Set_SysTimeBck", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return new byte[0];
            }
        }


        /// <summary>
        /// Stores a 0x02 or 0x04 reply, replacing any earlier one, and returns false without
        /// storing for any other subcommand. Reads data[1], so the reply needs at least two bytes.
        /// </summary>
        public static bool AddRespGetCmd(byte[] data)
        {
            int comando = data[1];

            if (comando == 0x02)
                dataGetSysTime0 = data;
            else if (comando == 0x04)
                dataGetSysTime1 = data;
            else
                return false;

            return true;
        }

        /// <summary>
        /// Copies the stored replies into conf, not into Param: the URL is data[2] bytes from index
        /// 7 of the 0x02 reply, and the timezone and bit 0 for DST come from the 0x04 reply. If
        /// either buffer is still null or too short, the exception shows a message box and returns
        /// false, possibly after the URL field was already changed.
        /// </summary>
        public static bool Rec_SysTime_Param(Configurador conf)
        {
            try
            {
                int size = dataGetSysTime0[2];
                // Clearing first means a reply with size 0 leaves an empty URL instead of the
                // previous value.
                conf.systime_NtpUrl = "";
                if(size > 0)
                    conf.systime_NtpUrl = Encoding.ASCII.GetString(dataGetSysTime0, 7, size);

                conf.systime_Timezone = dataGetSysTime1[7];
                conf.systime_DaylightSaving = (dataGetSysTime1[8] & 0x01) != 0;

                return true;
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                System.Windows.Forms.MessageBox.Show("Falha na resposta da solicitação!", "Falha no retorno do comando",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
    }
}
