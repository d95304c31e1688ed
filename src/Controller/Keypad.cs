/*
 * Builds the command frames for a central's keypads and decodes its replies, with every frame
 * starting with byte 0x8C. Get, pair, reset-one and reset-all send the same 11-byte frame and
 * differ only in the second byte and the keypad byte. Set_Keypad encodes the static Param values
 * behind a field-presence mask, and Set_KeypadBck encodes the option bytes of an earlier reply in
 * the same layout. Each builder writes the length byte as the count minus 7 and passes the list to
 * MontaPacoteGetSet. Rec_Keypad_Param decodes a reply into the Configurador, and Init_Load lists
 * keypad labels and fetches wkeypad.json into WKeypadJson.
 */
using ConfigCentral.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows.Forms;
using static ConfigCentral.Utils.Comandos;
using static ConfigCentral.Utils.Utils;

namespace ConfigCentral.Controller
{
    internal class Keypad
    {
        /// <summary>
        /// Holds the JSON that inicializaKeypad parsed last; a failed fetch leaves the previous
        /// value in place.
        /// </summary>
        public static JObject WKeypadJson;

        /// <summary>
        /// Static settings that Set_Keypad encodes, shared by every caller, so they must be filled
        /// before Set_Keypad is called.
        /// </summary>
        public class Param
        {
            public static int keypadID { get; set; }
            public static bool keypadEnable { get; set; } = false;
            public static bool keypadPart_p1 { get; set; } = false;
            public static bool keypadPart_p2 { get; set; } = false;
            public static bool keypadPart_p3 { get; set; } = false;
            public static bool keypadPart_p4 { get; set; } = false;
            public static bool keypadPart_p5 { get; set; } = false;
            public static bool keypadPart_p6 { get; set; } = false;
            public static bool keypadPart_p7 { get; set; } = false;
            public static bool keypadPart_p8 { get; set; } = false;
            /// <summary>
            /// Encoded from bit 3 upward in the option byte, and Rec_Keypad_Param reads back only
            /// three bits of it.
            /// </summary>
            public static int keypadIdleBacklight { get; set; } = 0;
            public static bool keypadBuzzerEnable { get; set; } = false;
            public static bool keypadEntryBuzzer { get; set; } = false;
            public static int keypadDeviceID { get; set; } = 0;
            /// <summary>
            /// When set, Set_Keypad sends an unregister field and then clears this flag and
            /// keypadDeviceID.
            /// </summary>
            public static bool keypadDescadastrar { get; set; } = false;
        }

        /// <summary>
        /// Sends byte 0x00 to read one keypad: bytes 3-6 are zero, byte 7 is the keypad number and
        /// bytes 8-10 hold the password bytes; on any exception it logs, shows an error and returns
        /// an empty array.
        /// </summary>
        public static byte[] Get_Keypad(int keypad, string senha)
        {
            try
            {
                List<byte> data = new List<byte>();

                data.Add(0x8C);
                data.Add(0x00);
                data.Add(0x00);  // data length

                data.Add(0x00);
                data.Add(0x00);
                data.Add(0x00);
                data.Add(0x00);

                data.Add((byte)keypad);
                data.Add(RetornaByteSenha(1, senha));
                data.Add(RetornaByteSenha(2, senha));
                data.Add(RetornaByteSenha(3, senha));

                // The length counts the bytes after the first seven: 11 - 7 = 4.
                data[2] = (byte)(data.Count - 7);

                return MontaPacoteGetSet(data);
            }
            catch (Exception ex)
            {
                Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);

                return (new byte[] { });
            }
        }

        /// <summary>
        /// Write command 0x01, with the same header as Get_Keypad followed by a mask and the fields
        /// that the mask marks as present.
        /// </summary>
        public static byte[] Set_Keypad(int keypad, string senha)
        {
            try
            {
                int byte_dt;
                List<byte> data = new List<byte>();

                data.Add(0x8C);
                data.Add(0x01);
                data.Add(0x00); // data length

                data.Add(0x00); // 8
                data.Add(0x00); // 9
                data.Add(0x00); // 10
                data.Add(0x00); // 11

                data.Add((byte)keypad); // 12
                data.Add(RetornaByteSenha(1, senha)); // 13
                data.Add(RetornaByteSenha(2, senha)); // 14
                data.Add(RetornaByteSenha(3, senha)); // 15

                // List index 11, the first of these four bytes, is the presence mask ORed in
                // below; the other three stay zero.
                data.Add(0x00); // 16
                data.Add(0x00); // 17
                data.Add(0x00); // 18
                data.Add(0x00); // 19

                byte_dt = 0;
                // The enable and entry-buzzer bits and their mask bits apply only to keypad
                // numbers above 0; a mask bit is set even when its option is false, so the false
                // value is still sent.
                if (keypad > 0)
                {
                    if (Param.keypadEnable) byte_dt |= 0x01;
                    data[11] |= 0x01;

                    if (Param.keypadEntryBuzzer) byte_dt |= 0x04;
                    data[11] |= 0x04;
                }
                if (Param.keypadBuzzerEnable) byte_dt |= 0x02;
                data[11] |= 0x02;

                // The backlight starts at bit 3, so a value of 5 adds 0x28; values above 7 spill
                // into higher bits and are cut at the byte cast.
                byte_dt |= Param.keypadIdleBacklight << 3;
                data.Add((byte)byte_dt);
                data.Add(0x00);
                data[11] |= 0x08;

                // Partition p1 maps to bit 0x01 through p8 to 0x80; mask bit 0x40 marks this byte.
                if (keypad > 0)
                {
                    byte_dt = 0;
                    if (Param.keypadPart_p1) byte_dt |= 0x01;
                    if (Param.keypadPart_p2) byte_dt |= 0x02;
                    if (Param.keypadPart_p3) byte_dt |= 0x04;
                    if (Param.keypadPart_p4) byte_dt |= 0x08;
                    if (Param.keypadPart_p5) byte_dt |= 0x10;
                    if (Param.keypadPart_p6) byte_dt |= 0x20;
                    if (Param.keypadPart_p7) byte_dt |= 0x40;
                    if (Param.keypadPart_p8) byte_dt |= 0x80;
                    data.Add((byte)byte_dt);
                    data[11] |= 0x40;
                }

                // Three zero device-ID bytes with mask 0x80; the Param flag is cleared so that the
                // next Set_Keypad does not repeat it.
                if (keypad > 0 && Param.keypadDescadastrar)
                {
                    Param.keypadDescadastrar = false;
                    Param.keypadDeviceID = 0;
                    data.Add(0x00); data.Add(0x00); data.Add(0x00);
                    data[11] |= 0x80;
                }

                // For keypad 0 the list is 17 bytes (length 10, mask 0x0A); for keypad 2 with
                // unregister it is 21 bytes (length 14, mask 0xCF).
                data[2] = (byte)(data.Count - 7);

                return MontaPacoteGetSet(data);
            }
            catch (Exception ex)
            {
                Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);

                return (new byte[] { });
            }
        }

        /// <summary>
        /// Pair command 0x02, using the same 11-byte frame and error handling as Get_Keypad.
        /// </summary>
        public static byte[] Parear_Keypad(int keypad, string senha)
        {
            try
            {
                List<byte> data = new List<byte>();

                data.Add(0x8C);
                data.Add(0x02);
                data.Add(0x00); // data length

                data.Add(0x00); // 08
                data.Add(0x00); // 09
                data.Add(0x00); // 10
                data.Add(0x00); // 11

                data.Add((byte)keypad); // 12
                data.Add(RetornaByteSenha(1, senha)); // 13
                data.Add(RetornaByteSenha(2, senha)); // 14
                data.Add(RetornaByteSenha(3, senha)); // 15

                data[2] = (byte)(data.Count - 7);

                return MontaPacoteGetSet(data);
            }
            catch (Exception ex)
            {
                Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);

                return (new byte[] { });
            }
        }


        /// <summary>
        /// Reset command 0x04 for one keypad; unlike Get, Set and Pair it returns null on failure,
        /// so callers must check for null.
        /// </summary>
        public static byte[] Keypad_ResetOne(int keypad, string senha)
        {
            try
            {
                List<byte> data = new List<byte>();

                data.Add(0x8C);
                data.Add(0x04);
                data.Add(0x00); // data length

                data.Add(0x00); // 08
                data.Add(0x00); // 09
                data.Add(0x00); // 10
                data.Add(0x00); // 11

                data.Add((byte)keypad); // 12
                data.Add(RetornaByteSenha(1, senha)); // 13
                data.Add(RetornaByteSenha(2, senha)); // 14
                data.Add(RetornaByteSenha(3, senha)); // 15
                data[2] = (byte)(data.Count - 7);

                return MontaPacoteGetSet(data);

            }
            catch (Exception ex)
            {
                Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);

                return null;
            }

        }

        /// <summary>
        /// Reset command 0x05; the keypad byte is fixed at 0 and only the password varies.
        /// </summary>
        public static byte[] Keypad_ResetAll(string senha)
        {
            try
            {
                List<byte> data = new List<byte>();

                data.Add(0x8C);
                data.Add(0x05);
                data.Add(0x00); // data length

                data.Add(0x00); // 08
                data.Add(0x00); // 09
                data.Add(0x00); // 10
                data.Add(0x00); // 11

                data.Add(0x00); // 12
                data.Add(RetornaByteSenha(1, senha)); // 13
                data.Add(RetornaByteSenha(2, senha)); // 14
                data.Add(RetornaByteSenha(3, senha)); // 15
                data[2] = (byte)(data.Count - 7);

                return MontaPacoteGetSet(data);

            }
            catch (Exception ex)
            {
                Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);

                return null;
            }
        }

        /// <summary>
        /// Rebuilds a write command 0x01 from a reply's bytes 8-13, the same offsets that
        /// Rec_Keypad_Param decodes.
        /// </summary>
        public static byte[] Set_KeypadBck(int keypad, string senha, byte[] data)
        {
            List<byte> comando = new List<byte>();

            try
            {
                comando.Add(0x8C);
                comando.Add(0x01);
                comando.Add(0x00); // data length

                comando.Add(0x00); // 8
                comando.Add(0x00); // 9
                comando.Add(0x00); // 10
                comando.Add(0x00); // 11

                comando.Add((byte)keypad); // 12
                comando.Add(RetornaByteSenha(1, senha)); // 13
                comando.Add(RetornaByteSenha(2, senha)); // 14
                comando.Add(RetornaByteSenha(3, senha)); // 15

                comando.Add(0x00); // 16
                comando.Add(0x00);
                comando.Add(0x00);
                comando.Add(0x00); // 19

                // Reply byte 8 carries enable, buzzers and backlight; byte 9 is copied unchanged
                // into the second field byte.
                comando.Add(data[8]);
                comando.Add(data[9]); // 21

                if (keypad > 0) comando[11] |= 0x01;
                // 0x0E marks the buzzer, entry-buzzer and two-byte option fields for every keypad,
                // while enable (0x01) is marked only above keypad 0.
                comando[11] |= 0x0E;

                // The partition byte is copied for every keypad, including keypad 0.
                comando.Add(data[10]);
                comando[11] |= 0x40;

                // Reply bytes 11-13 are the 24-bit device ID, sent with mask 0x80.
                if (keypad > 0)
                {
                    comando.Add(data[11]);
                    comando.Add(data[12]);
                    comando.Add(data[13]);
                    comando[11] |= 0x80;
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged, and the frame is still finished from the bytes
                // added so far: a 10-byte reply fails at data[10] with 17 bytes in the list,
                // giving length 10.
                Log(" Exception: " + ex.Message);
            }


            comando[2] = (byte)(comando.Count - 7);

            return MontaPacoteGetSet(comando);
        }


        /// <summary>
        /// Clears keypadIDClear and assigns each keypad label in turn to keypadIDInit: the main
        /// keypad if there is an onboard one, then wireless keypads, then wired ones. It then
        /// downloads wkeypad.json and returns true only when the parse succeeds.
        /// </summary>
        public static bool inicializaKeypad(Configurador conf)
        {
            conf.keypadIDClear = 0;

            int keypadsNum = conf.CentralParameters.KeypadsNumber;

            if (conf.CentralParameters.OnboardKeypad)
            {
                conf.keypadIDInit = "Teclado principal";
                // The onboard keypad counts toward KeypadsNumber; with 3 and onboard set, the
                // labels are the main keypad, wireless 1 and wireless 2.
                keypadsNum -= 1;
            }

            for (int i = 1; i <= keypadsNum; i++)
                conf.keypadIDInit = "Teclado sem fio " + i.ToString();

            for (int i = 1; i <= conf.CentralParameters.WireKeypadsNumber; i++)
                conf.keypadIDInit = "Teclado com fio " + i.ToString();

            conf.keypadID = 0;

            try
            {
                // Uses plain HTTP to the device's ipAddress.
                string WKeypadJsonUrl = string.Format(@"http://{0}/wkeypad.json", conf.ipAddress);

                WebRequest _WKeypadJsonRequest = WebRequest.Create(WKeypadJsonUrl);
                using (WebResponse WKeypadJsonResponse = _WKeypadJsonRequest.GetResponse())
                {
                    // A status other than OK is thrown and, like network or parse errors, is
                    // absorbed by the empty catch below.
                    if (((HttpWebResponse)WKeypadJsonResponse).StatusCode != HttpStatusCode.OK)
                    {
                        throw new Exception(String.Format("Failed HTTP request"));
                    }

                    using (Stream stream = WKeypadJsonResponse.GetResponseStream())
                    {
                        StreamReader reader = new StreamReader(stream);
                        String responseString = reader.ReadToEnd();

                        WKeypadJson = JObject.Parse(responseString);
                        return true;
                    }
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Runs inicializaKeypad and ignores its result; exceptions outside the HTTP block, such as
        /// from reading CentralParameters, are logged here.
        /// </summary>
        public static void Init_Load(Configurador conf)
        {
            try
            {
                inicializaKeypad(conf);
            }
            catch (Exception ex)
            {
                Log(" Exception: " + ex.Message);
                Log("Erro ao inicializar objetos Keypad!");
            }
        }

        /// <summary>
        /// Decodes a keypad reply into conf and returns false if byte 0 is not 0x8C or the reply is
        /// too short (the short case also shows an error).
        /// </summary>
        public static bool Rec_Keypad_Param(byte[] data, Configurador conf)
        {
            try
            {
                if (data[0] != 0x8C) return false;

                // With an onboard keypad, ID 0 is that keypad, whose enable, entry buzzer,
                // partitions and registration are shown but locked.
                bool isValidKeypad = (conf.keypadID > 0 || !conf.CentralParameters.OnboardKeypad);

                conf.keypadEnable_Enable = conf.keypadEntryBuzzer_Enable = conf.keypadPart_Enable = conf.keypadCadEnable = isValidKeypad;
                conf.keypadEnable = ((data[8] & 0x01) != 0) && isValidKeypad;
                conf.keypadBuzzer = ((data[8] & 0x02) != 0);
                // For a locked keypad the entry-buzzer value keeps whatever conf already held.
                if (isValidKeypad) conf.keypadEntryBuzzer = ((data[8] & 0x04) != 0);
                // Backlight occupies bits 3-5, so byte 0x2B gives enable, buzzer and backlight 5.
                conf.keypadBacklight = ((data[8] >> 3) & 0x07);

                if (isValidKeypad)
                {
                    for (int mask = 0x01, i = 0; i < 8; i++, mask <<= 1)
                    {
                        // Bit i sets partition i+1 and is editable only below PartitionsNumber;
                        // with 4 partitions and byte 0x05, partitions 1 and 3 are checked and 5-8
                        // are locked.
                        SetPartition(conf, i, (data[10] & mask) != 0, (i < conf.CentralParameters.PartitionsNumber));
                    }

                    // Big-endian 24-bit ID: bytes 0x12, 0x34, 0x56 give 0x123456.
                    conf.keypadDeviceID = data[13] + (data[12] << 8) + (data[11] << 16);
                }
                else
                {
                    for (int i = 0; i < 8; i++)
                    {
                        SetPartition(conf, i, false, false);
                    }
                    conf.keypadDeviceID = 0;
                }

                return true;
            }
            catch (Exception ex)
            {
                Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha na resposta da solicitação!", "Falha no retorno do comando", MessageBoxButtons.OK, MessageBoxIcon.Error);

                return false;
            }
        }

        /// <summary>
        /// Performs no checks on conf and returns true.
        /// </summary>
        public static bool Consiste_Campos(Configurador conf)
        {
            try
            {
                return true;
            }
            catch (Exception ex)
            {
                Log(" Exception: " + ex.Message);
                MessageBox.Show("Parâmetros inválidos, verifique e submeta novamente!", "Falha na informação", MessageBoxButtons.OK, MessageBoxIcon.Error);

                return false;
            }
        }

        /// <summary>
        /// Maps index 0-7 to partitions 1-8, setting the value and whether the user can edit it;
        /// other indices change nothing.
        /// </summary>
        private static void SetPartition(Configurador conf, int index, bool value, bool enabled)
        {
            switch (index)
            {
                case 0: conf.keypadPart1 = value; conf.keypadPart1_Enable = enabled; break;
                case 1: conf.keypadPart2 = value; conf.keypadPart2_Enable = enabled; break;
                case 2: conf.keypadPart3 = value; conf.keypadPart3_Enable = enabled; break;
                case 3: conf.keypadPart4 = value; conf.keypadPart4_Enable = enabled; break;
                case 4: conf.keypadPart5 = value; conf.keypadPart5_Enable = enabled; break;
                case 5: conf.keypadPart6 = value; conf.keypadPart6_Enable = enabled; break;
                case 6: conf.keypadPart7 = value; conf.keypadPart7_Enable = enabled; break;
                case 7: conf.keypadPart8 = value; conf.keypadPart8_Enable = enabled; break;
            }
        }
    }
}
