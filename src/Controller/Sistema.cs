/*
 * Builds the 0x87 packets that read and write a panel's system settings, reset it, calibrate the
 * bell and read RSSI, then parses the replies back into a Configurador. Every packet starts with a
 * 7-byte header (command, subcommand, length, four zeros), followed by three password bytes, and
 * is wrapped by Comandos.MontaPacoteGetSet. The values to write sit in the static Param class:
 * Consiste_Campos checks them, then Set_Sistema encodes them. AddRespGetCmd files each reply by
 * subcommand into dataGetSystem or dataGetMessageLine, and Rec_Sistema_Param reads both, so both
 * must be filled before it runs.
 */
using ConfigCentral.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace ConfigCentral.Controller
{
    class Sistema
    {
        /// <summary>
        /// Static, process-wide holders for the values to write. Set_Sistema and Consiste_Campos
        /// read them directly, so they must be filled before either is called. Numeric fields kept
        /// as strings are parsed with Convert when used, so text that is not a number throws inside
        /// those methods' try blocks.
        /// </summary>
        public class Param
        {
            /// <summary>
            /// Together with fw_version, decides which trailing fields Set_Sistema appends and
            /// which bits it sets in the mask.
            /// </summary>
            public static string model { get; set; }
            public static int fw_version { get;set; }
            public static string sisBellInt { get; set; }
            public static string sisBellTestInt { get; set; }
            public static string sisKeepAliveArm { get; set; }
            public static string sisKeepAliveDis { get; set; }
            public static string sisPeriodicTest { get; set; }
            public static string sisAcFailureDelay { get; set; }
            public static int sisETHFailureDelay { get; set; }
            public static int sisChannel { get; set; }
            public static bool sisTampAlarm { get; set; }
            public static bool sisSupAlarm { get; set; }
            public static bool sisPassLeng { get; set; }
            public static bool sisTeclado { get; set; }
            public static bool sisControle { get; set; }
            public static bool sisApp { get; set; }
            public static string sisMessageLine1 { get; set; }
            public static string sisMessageLine2 { get; set; }

            public static int sisBindedZonesInterval { get; set; }
            public static bool sisResetLock { get; set; }

            public static bool sis433RadioengeMode { get; set; }
        }

        /// <summary>
        /// Last reply with subcommand 0, stored by AddRespGetCmd. Rec_Sistema_Param reads its
        /// fields from index 7 onward and writes back into byte 14 when that byte is 0.
        /// </summary>
        public static byte[] dataGetSystem;
        /// <summary>
        /// Last reply with subcommand 2. Bytes 7..22 and 23..38 hold the two 16-byte message lines.
        /// </summary>
        public static byte[] dataGetMessageLine;

        public static byte[] Get_Sistema(string senha)
        {
            try
            {

                // The result is discarded. The call only makes a password that is not a number
                // throw, so the catch returns an empty array instead of a packet.
                Convert.ToInt32(senha);
                List<byte> data = new List<byte>();

                // Length byte counts the three password bytes added below (a 4-digit password is
                // padded with F).
                byte length_senha = 3; // Numero de bytes da senha

                data.Add(0x87);    // Comando
                data.Add(0);       // Sub comando 
                data.Add(length_senha); // Comprimento
                data.Add(0x0);     // Zero
                data.Add(0x0);     // Zero
                data.Add(0x0);     // Zero
                data.Add(0x0);     // Zero
                data.Add(Utils.Utils.RetornaByteSenha(1, senha));
                data.Add(Utils.Utils.RetornaByteSenha(2, senha));
                data.Add(Utils.Utils.RetornaByteSenha(3, senha));
                // Length 3 covers only the three password bytes that follow the 7-byte header.
                return Comandos.MontaPacoteGetSet(data);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.",
                                "Erro",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);

                // Callers get an empty array here, whereas Sistema_Reset, Sistema_CalibBell and
                // Sistema_ReadRssi return null on failure.
                return new byte[0];
            }
        }


        /// <summary>
        /// Subcommand 1 writes the settings from Param, 3 writes the two message lines, and any
        /// other value sends only the header and password. The length byte starts as 0 and is set
        /// at the end, once the payload size is known.
        /// </summary>
        public static byte[] Set_Sistema(string senha, int subcomando)
        {
            try
            {

                // Same parse-only check as in Get_Sistema: a password that is not a number goes to
                // the catch, which returns an empty array.
                Convert.ToInt32(senha);
                List<byte> data = new List<byte>();

              
                data.Add(0x87);    // Comando
                data.Add((byte)subcomando); // Sub comando 
                data.Add(0x00); // Comprimento
                data.AddRange(new byte[] { 0x0, 0x0, 0x0, 0x0 });  // Zeros
                data.Add(Utils.Utils.RetornaByteSenha(1, senha));
                data.Add(Utils.Utils.RetornaByteSenha(2, senha));
                data.Add(Utils.Utils.RetornaByteSenha(3, senha));

                if (subcomando == 1)
                {
                    // Bytes 10..13 form a field-present mask. FF 07 marks fields 0..10: all eight
                    // bits of byte 10 plus three bits of byte 11. These are the eleven bytes added
                    // next, in this order. The trailing fields set further bits in data[11] below.
                    data.Add(0xFF);
                    data.Add(0x07);
                    data.Add(0x00);
                    data.Add(0x00);

                    // Each value is parsed from text and only its low byte is sent, so "300" would
                    // become 300 & 0xFF = 44. The ranges in Consiste_Campos stay well below 255.
                    data.Add((byte)(Convert.ToInt32(Param.sisBellInt)     & 0xFF));
                    data.Add((byte)(Convert.ToInt32(Param.sisBellTestInt) & 0xFF));
                    data.Add((byte)(Convert.ToInt32(Param.sisKeepAliveArm) & 0xFF));
                    data.Add((byte)(Convert.ToInt32(Param.sisKeepAliveDis) & 0xFF));
                    if (Param.sisTampAlarm) data.Add(0x01); else data.Add(0x00);
                    if (Param.sisSupAlarm) data.Add(0x01); else data.Add(0x00);
                    if (Param.sisPassLeng) data.Add(0x01); else data.Add(0x00);
                    data.Add((byte)(Param.sisChannel & 0xFF));
                    // The periodic test is sent as a count of 15-minute steps, rounded up. 100
                    // minutes gives 100 / 15 = 6.67, sent as 7, and Rec_Sistema_Param reads it
                    // back as 7 * 15 = 105. The upper limit of 1440 gives 96.
                    data.Add((byte)((int)Math.Ceiling(Convert.ToDouble(Param.sisPeriodicTest) / 15) & 0xFF));
                    // ToUInt32 throws on a negative value, which ends in the catch.
                    data.Add((byte)(Convert.ToUInt32(Param.sisAcFailureDelay) & 0xFF));
                    // Bit 0 holds sisTeclado, bit 1 sisControle and bit 2 sisApp, the same bits
                    // Rec_Sistema_Param tests in byte 17 of the reply.
                    byte flags = 0x00;
                    if (Param.sisTeclado) flags |= 0x01;
                    if (Param.sisControle) flags |= 0x02;
                    if (Param.sisApp) flags |= 0x04;
                    data.Add(flags);

                    // For CWR-32 each trailing field depends on firmware. Above 778 the ETH
                    // failure delay is added, at 784 and up the bound-zones interval, and above
                    // 792 a flag byte with sisResetLock in bit 0 and sis433RadioengeMode in bit 1.
                    // Each one ORs its own bits into data[11].
                    if (Param.model == "CWR-32")
                    {
                       // Example: fw_version 785 passes the first two checks but not the third.
                       // Two bytes are added, and data[11] becomes 0x07 | 0x10 | 0x20 = 0x37.
                       if (Param.fw_version > 778)
                        {
                            data.Add((byte)Param.sisETHFailureDelay);
                            data[11] |= 0x10;
                        }
                        if (Param.fw_version >= 784)
                        {
                            data.Add((byte)Param.sisBindedZonesInterval);
                            data[11] |= 0x20;
                        }
                        if (Param.fw_version > 792)
                        {
                            flags = 0x00;
                            if (Param.sisResetLock) flags = 0x01;
                            if (Param.sis433RadioengeMode) flags |= 0x02;
                            data.Add(flags);
                            data[11] |= 0xC0;
                        }
                    }
                    else
                    {
                        // Models other than CWR-32 always get all three trailing bytes, with no
                        // firmware check. They set bits 0x08, 0x10 and 0x60, so data[11] ends as
                        // 0x07 | 0x08 | 0x10 | 0x60 = 0x7F.
                        data.Add((byte)Param.sisETHFailureDelay);
                        data[11] |= 0x08;
                        data.Add((byte)Param.sisBindedZonesInterval);
                        data[11] |= 0x10;
                        flags = 0x00;
                        if (Param.sisResetLock) flags = 0x01;
                        if (Param.sis433RadioengeMode) flags |= 0x02;
                        data.Add(flags);
                        data[11] |= 0x60;
                    }

                }
                else if (subcomando == 3)
                {
                    // The two lines share a zeroed 32-byte block of 16 bytes each, so shorter text
                    // is padded with zeros, which Rec_Sistema_Param strips on read. A null line,
                    // or a second line longer than 16 bytes, makes the encoding or the copy throw,
                    // and the method returns an empty array.
                    byte[] tempb = new byte[32];
                    byte[] message = Encoding.ASCII.GetBytes(Param.sisMessageLine1);
                    Array.Copy(message, 0, tempb, 0, message.Length);
                    message = Encoding.ASCII.GetBytes(Param.sisMessageLine2);
                    Array.Copy(message, 0, tempb, 16, message.Length);
                    data.AddRange(tempb);
                }

                // Length counts everything after the 7-byte header. For subcommand 1 without
                // trailing fields that is 3 password + 4 mask + 11 fields = 18. With the three
                // trailing bytes it is 21, and for subcommand 3 it is 3 + 32 = 35.
                data[2] = (byte)(data.Count() - 7);

                return Comandos.MontaPacoteGetSet(data);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.",
                                "Erro",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);

                return new byte[0];
            }
        }



        /// <summary>
        /// Sends subcommand 4 with only the password. The length is computed here as 10 - 7 = 3,
        /// the same value the other password-only builders write as a constant.
        /// </summary>
        public static byte[] Sistema_Reset(string senha)
        {

            try
            {
                Convert.ToInt32(senha);


                List<byte> data = new List<byte>();

                data.Add(0x87);    // Comando
                data.Add(4);       // Sub comando 
                data.Add(0);       // Comprimento
                data.Add(0);       // Zero
                data.Add(0);       // Zero
                data.Add(0);       // Zero
                data.Add(0);       // Zero
                data.Add(Utils.Utils.RetornaByteSenha(1, senha));
                data.Add(Utils.Utils.RetornaByteSenha(2, senha));
                data.Add(Utils.Utils.RetornaByteSenha(3, senha));
                data[2] = (byte)(data.Count() - 7);
                return Comandos.MontaPacoteGetSet(data);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.",
                                "Erro",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                // Failure returns null, not an empty array as in Get_Sistema and Set_Sistema.
                return null;
            }
        }

        /// <summary>
        /// Sends subcommand 5 with only the password, with the length written as the constant 3.
        /// Failure returns null.
        /// </summary>
        public static byte[] Sistema_CalibBell(string senha)
        {

            try
            {
                Convert.ToInt32(senha);

                List<byte> data = new List<byte>();

                data.Add(0x87);    // Comando
                data.Add(5);       // Sub comando 
                data.Add(3);       // Comprimento
                data.Add(0);       // Zero
                data.Add(0);       // Zero
                data.Add(0);       // Zero
                data.Add(0);       // Zero
                data.Add(Utils.Utils.RetornaByteSenha(1, senha));
                data.Add(Utils.Utils.RetornaByteSenha(2, senha));
                data.Add(Utils.Utils.RetornaByteSenha(3, senha));
                return Comandos.MontaPacoteGetSet(data);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.",
                                "Erro",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return null;
            }
        }

        /// <summary>
        /// Sends subcommand 6 with only the password, with the length written as the constant 3.
        /// Failure returns null.
        /// </summary>
        public static byte[] Sistema_ReadRssi(string senha)
        {

            try
            {
                Convert.ToInt32(senha);

                List<byte> data = new List<byte>();

                data.Add(0x87);    // Comando
                data.Add(6);       // Sub comando 
                data.Add(3);       // Comprimento
                data.Add(0);       // Zero
                data.Add(0);       // Zero
                data.Add(0);       // Zero
                data.Add(0);       // Zero
                data.Add(Utils.Utils.RetornaByteSenha(1, senha));
                data.Add(Utils.Utils.RetornaByteSenha(2, senha));
                data.Add(Utils.Utils.RetornaByteSenha(3, senha));
                return Comandos.MontaPacoteGetSet(data);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.",
                                "Erro",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
                return null;
            }
        }


        // BACKUP
        public static byte[] Set_SistemaBck(string senha, byte[] data, string model)
        {
            // Rebuilds a set packet from a saved get reply. The reply's subcommand plus one picks
            // the write, so a saved 0 becomes 1 (settings) and a saved 2 becomes 3 (message
            // lines). Field bytes are read from index 7 of the reply, where its header ends,
            // because a reply carries no mask.
            List<byte> wdata = new List<byte>();
            try
            {
                // index walks the saved reply from its first field byte. campo numbers the fields
                // for the mask, one bit per field.
                int index = 7;
                int campo = 0;
                
                wdata.Add(0x87);    // Comando
                wdata.Add((byte)(data[1] + 1)); // Sub comando 
                wdata.Add(0x00); // Comprimento
                wdata.AddRange(new byte[] { 0x0, 0x0, 0x0, 0x0 });  // Zeros
                wdata.Add(Utils.Utils.RetornaByteSenha(1, senha));
                wdata.Add(Utils.Utils.RetornaByteSenha(2, senha));
                wdata.Add(Utils.Utils.RetornaByteSenha(3, senha));

                

                // The four zero bytes form the field-present mask at wdata[10..13]. Each copied
                // field sets the next bit: campo >> 3 picks the byte and campo & 7 picks the bit.
                // Field 8, for example, sets bit 0 of wdata[11].
                if (wdata[1] == 1)
                {
                    wdata.AddRange(new byte[] { 0x0, 0x0, 0x0, 0x0 });  // Zeros
                    wdata.Add(data[index++]);
                    wdata[10 + (campo >> 3)] |= (byte)(1 << (campo++ & 0x07));
                    wdata.Add(data[index++]);
                    wdata[10 + (campo >> 3)] |= (byte)(1 << (campo++ & 0x07));
                    wdata.Add(data[index++]);
                    wdata[10 + (campo >> 3)] |= (byte)(1 << (campo++ & 0x07));
                    wdata.Add(data[index++]);
                    wdata[10 + (campo >> 3)] |= (byte)(1 << (campo++ & 0x07));
                    wdata.Add(data[index++]);
                    wdata[10 + (campo >> 3)] |= (byte)(1 << (campo++ & 0x07));
                    wdata.Add(data[index++]);
                    wdata[10 + (campo >> 3)] |= (byte)(1 << (campo++ & 0x07));
                    wdata.Add(data[index++]);
                    wdata[10 + (campo >> 3)] |= (byte)(1 << (campo++ & 0x07));
                    wdata.Add(data[index++]);
                    wdata[10 + (campo >> 3)] |= (byte)(1 << (campo++ & 0x07));
                    wdata.Add(data[index++]);
                    wdata[10 + (campo >> 3)] |= (byte)(1 << (campo++ & 0x07));
                    wdata.Add(data[index++]);
                    wdata[10 + (campo >> 3)] |= (byte)(1 << (campo++ & 0x07));
                    wdata.Add(data[index++]);
                    wdata[10 + (campo >> 3)] |= (byte)(1 << (campo++ & 0x07));
                    // For CWR-32, two consecutive reply bytes are copied under a single mask bit.
                    // After the 11 earlier fields campo is 11, so the bit is 1 << 3 in wdata[11]
                    // (0x08), and the three fields after it take 0x10, 0x20 and 0x40. For other
                    // models those three take 0x08, 0x10 and 0x20.
                    if (model == "CWR-32")
                    {
                        wdata.Add(data[index++]);
                        wdata.Add(data[index++]);
                        wdata[10 + (campo >> 3)] |= (byte)(1 << (campo++ & 0x07));
                    }                    
                    wdata.Add(data[index++]);
                    wdata[10 + (campo >> 3)] |= (byte)(1 << (campo++ & 0x07));
                    wdata.Add(data[index++]);
                    wdata[10 + (campo >> 3)] |= (byte)(1 << (campo++ & 0x07));
                    wdata.Add(data[index++]);
                    wdata[10 + (campo >> 3)] |= (byte)(1 << (campo++ & 0x07));
                }
                else if (wdata[1] == 3)
                {
                    byte[] tempb = new byte[32];
                    // Copies the 32 message bytes that follow the reply header. A reply shorter
                    // than 39 bytes makes this throw.
                    Buffer.BlockCopy(data, 7, tempb, 0, 32);
                    wdata.AddRange(tempb);
                }

            }
            catch (Exception ex)
            {
                // An exception, such as a reply too short for index, is only logged. The packet is
                // still finished from whatever bytes were added before it.
                Utils.Utils.Log(" Exception: " + ex.Message);
            }

            
           

            // Example lengths for a settings restore: 3 password + 4 mask + 14 field bytes = 21
            // for other models, and 3 + 4 + 16 = 23 for CWR-32, whose extra pair adds two bytes.
            wdata[2] = (byte)(wdata.Count() - 7);
            return Comandos.MontaPacoteGetSet(wdata);
        }


        /// <summary>
        /// Copies the saved settings reply into conf, reading fields from index 7 onward in the
        /// same order Set_Sistema writes them. It returns false only when the first byte is not
        /// 0x87. An exception, such as a null message reply, is logged and the method still returns
        /// true, keeping whatever fields were copied before it.
        /// </summary>
        public static bool Rec_Sistema_Param(Configurador conf)
        {
            try
            {

                if (dataGetSystem[0] != 0x87) return false;

                conf.sisBellInt = dataGetSystem[7].ToString();
                conf.sisBellTestInt = dataGetSystem[8].ToString();
                conf.sisKeepAliveArm = dataGetSystem[9].ToString();
                conf.sisKeepAliveDis = dataGetSystem[10].ToString();
                conf.sisTampAlarm = (dataGetSystem[11] == 0x01 ? true : false);
                conf.sisSupAlarm = (dataGetSystem[12] == 0x01 ? true : false);
                conf.sisPassLeng = (dataGetSystem[13] == 0x01 ? true : false);
                // Converts the stored 15-minute steps back to minutes, so 7 becomes "105".
                conf.sisPeriodicTest = (dataGetSystem[15] * 15).ToString();
                conf.sisAcFailureDelay = dataGetSystem[16].ToString();
				conf.sisTeclado = ((dataGetSystem[17] & 0x01) != 0);
                conf.sisControle = ((dataGetSystem[17] & 0x02) != 0);
                conf.sisApp = ((dataGetSystem[17] & 0x04) != 0);
                // The raw channel byte is kept in prevSisChannel before 0 is raised to 1. A panel
                // reporting 0 therefore gets prevSisChannel 0 but sisChannel 1. The increment
                // writes into the dataGetSystem array itself.
                conf.prevSisChannel = dataGetSystem[14];
                if (dataGetSystem[14] == 0) dataGetSystem[14]++;
                conf.sisChannel = dataGetSystem[14];


                // Trailing fields sit at bytes 20..22 for CWR-32 and 18..20 for other models. For
                // CWR-32 they are read only under the same firmware thresholds that Set_Sistema
                // uses.
                if ((conf.geralModelo == "CWR-32"))
                {
                    if(conf.geralFwVersion > 778)
                    {
                        conf.sisETHFailureDelay = dataGetSystem[20];
                    }
                    if(conf.geralFwVersion >= 784)
                    {
                        conf.sisBindedZonesInterval = dataGetSystem[21];
                    }
                    if (conf.geralFwVersion > 792)
                    {
                        conf.sisResetLock = ((dataGetSystem[22] & 0x01) != 0);
                        conf.sis433RadioengeMode = ((dataGetSystem[22] & 0x02) != 0);
                    }
                }
                else
                {
                    conf.sisETHFailureDelay = dataGetSystem[18];
                    conf.sisBindedZonesInterval = dataGetSystem[19];
                    conf.sisResetLock = ((dataGetSystem[20] & 0x01) != 0);
                    conf.sis433RadioengeMode = ((dataGetSystem[20] & 0x02) != 0);
                }



                // The message reply is used only if it also starts with 0x87. Each line is 16
                // ASCII bytes with the zero padding removed.
                if (dataGetMessageLine[0] == 0x87)
                {
                    conf.sisMessageLine1 = System.Text.Encoding.ASCII.GetString(dataGetMessageLine, 7, 16).Replace("\0", "");
                    conf.sisMessageLine2 = System.Text.Encoding.ASCII.GetString(dataGetMessageLine, 23, 16).Replace("\0", "");
                }

            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
            }

            return true;
        }

        /// <summary>
        /// Checks the Param values in order and stops at the first failure. It shows a message and,
        /// for most fields, sets the matching focus property on conf to 0. Text that does not parse
        /// goes to the catch, which shows a generic error and returns false. The reset-lock warning
        /// never blocks the result.
        /// </summary>
        public static bool Consiste_Campos(Configurador conf)
        {
            try
            {
                if (Convert.ToInt32(Param.sisBellInt) < 1 || Convert.ToInt32(Param.sisBellInt) > 15)
                {
                    MessageBox.Show("Valores válidos de alarme da sirene de 1 a 15 minutos!",
                                    "Falha na informação",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                    conf.sisBellIntFocus = 0;
                    return false;
                }

                if (Convert.ToInt32(Param.sisBellTestInt) < 0 || Convert.ToInt32(Param.sisBellTestInt) > 60)
                {
                    MessageBox.Show("Valores válidos de intervalo de teste da sirene de 1 a 60 minutos!",
                                    "Falha na informação",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                    conf.sisBellTestIntFocus = 0;
                    return false;
                }

                if (Convert.ToInt32(Param.sisKeepAliveArm) < 5 || Convert.ToInt32(Param.sisKeepAliveArm) > 15)
                {
                    MessageBox.Show("Valores válidos de keepalive de 5 a 15 minutos!",
                                    "Falha na informação",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                    conf.sisKeepAliveArmFocus = 0;
                    return false;
                }

                if (Convert.ToInt32(Param.sisKeepAliveDis) < 5 || Convert.ToInt32(Param.sisKeepAliveDis) > 15)
                {
                    MessageBox.Show("Valores válidos de keepalive de 5 a 15 minutos!",
                                    "Falha na informação",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                    conf.sisKeepAliveDisFocus = 0;
                    return false;
                }


                // The channel prompt runs before the range check. A changed channel outside 1..7
                // is therefore confirmed first and then rejected, and answering No returns false
                // without the range message.
                if (Param.sisChannel != conf.prevSisChannel)
                {

                    DialogResult dialogResult = MessageBox.Show("O canal de operação será alterado." +
                                                                "\nCaso deseje efetuar esta alteração, todos os sensores " +
                                                                "e controles remotos Radioenge deverão ser recadastrados " +
                                                                "para que operem no novo canal." +
                                                                "\n\nDeseja prosseguir?",
                                                                "Atenção",
                                                                MessageBoxButtons.YesNo,
                                                                MessageBoxIcon.Warning);

                    if (dialogResult == DialogResult.No)
                    {
                        return false;
                    }
                }

                if (Param.sisChannel < 1 || Param.sisChannel > 7)
                {
                    MessageBox.Show("Valores válidos para o canal de 1 a 7!",
                                    "Falha na informação",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                    conf.sisChannelFocus = 0;
                    return false;
                }

                // The range 0..1440 keeps the 15-minute step count that Set_Sistema sends at 96 or
                // less, which fits in one byte.
                if (Convert.ToInt32(Param.sisPeriodicTest) < 0 || Convert.ToInt32(Param.sisPeriodicTest) > 1440)
                {
                    MessageBox.Show("Valores válidos de intervalo de teste periódico de 0 a 1440 minutos!",
                                    "Falha na informação",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                    conf.sisPeriodicTestFocus = 0;
                    return false;
                }

                if (Convert.ToInt32(Param.sisAcFailureDelay) < 0 || Convert.ToInt32(Param.sisAcFailureDelay) > 60)
                {
                    MessageBox.Show("Valores válidos de atraso para falha de AC de 0 a 60 minutos!",
                                    "Falha na informação",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                    conf.sisAcFailureDelayFocus = 0;
                    return false;
                }

                // These two are checked for every model and firmware version, and they set no
                // focus field on failure.
                if(Param.sisETHFailureDelay < 1 || Param.sisETHFailureDelay > 60)
                {
                    MessageBox.Show("Valores válidos de atraso para falha de ETH de 1 a 60 minutos!",
                                    "Falha na informação",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                    return false;
                }

                if(Param.sisBindedZonesInterval < 5 || Param.sisBindedZonesInterval > 60)
                {
                    MessageBox.Show("Valores válidos de intervalo para zonas vinculadas de 5 a 60 segundos!",
                                    "Falha na informação",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                    return false;
                }

                // This is only a warning: when every check above passes, the method still returns
                // true.
                if(Param.sisResetLock)
                {
                    MessageBox.Show("O bloqueio de reset está habilitado." +
                                                                "\nCertifique-se de que a senha de instalador esteja armazenada em local seguro.",
                                                                "Atenção",
                                                                MessageBoxButtons.OK,
                                                                MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Parâmetros inválidos, verifique e submeta novamente!",
                                "Falha na informação",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);

                return false;
            }

            return true;
        }


        /// <summary>
        /// Files a reply by its subcommand byte: 0 into dataGetSystem and 2 into
        /// dataGetMessageLine. Any other subcommand returns false without storing. The array
        /// reference itself is kept, so later edits by Rec_Sistema_Param also show in the caller's
        /// array.
        /// </summary>
        public static bool AddRespGetCmd(byte[] data)
        {
            switch(data[1])
            {
                case 0: dataGetSystem = data;
                    break;
                case 2: dataGetMessageLine = data;
                    break;
                default:
                    return false;
            }
            return true;
        }
    }
}
