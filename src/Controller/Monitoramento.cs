/*
 * Builds the byte packets that read, write and reset the monitoring settings (monitors 1 and 2,
 * operation mode, radio, GPRS, JFL readers, no-password flags) and turns read replies into form
 * values. Read replies pass through AddRespGetCmd into the dataGetMon fields, and Rec_Monit_Param
 * copies them into a Configurador. Set_Monitoramento later compares the edited values in Param
 * against those same stored replies, so the replies must be stored before either method runs.
 * Set_MonitoramentoBck rebuilds a write packet straight from a stored reply. Every builder passes
 * its byte list to MontaPacoteGetSet, and on an exception it logs, shows a message box and returns
 * an empty array (Monitoramento_Reset returns null).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using static ConfigCentral.Alarme;
using System.Data.Common;
using static ConfigCentral.Controller.Monitoramento;

namespace ConfigCentral.Controller
{
    class Monitoramento
    {
        /// <summary>
        /// Read subcommands, 16 entries; each number is the suffix of the dataGetMon field that
        /// keeps that subcommand's reply.
        /// </summary>
        public static int[] comandosGetArray = { 0, 2, 4, 7, 9, 11, 14, 16, 19, 21, 23, 25, 27, 29, 31, 33 };
        /// <summary>
        /// Write subcommands, 18 entries. The two extra entries, MON1_SENHA and MON2_SENHA, have no
        /// read counterpart and no stored reply; Set_Monitoramento never compares them against a
        /// reply.
        /// </summary>
        public static int[] comandosSetArray =
          {
                (int)comandos_get_set.MONITORAMENTO_MON1_HABILITA, //1
                (int)comandos_get_set.MONITORAMENTO_MON1_URL,      //3
                (int)comandos_get_set.MONITORAMENTO_MON1_PORTA,    //5
                (int)comandos_get_set.MONITORAMENTO_MON1_SENHA,    //6
                (int)comandos_get_set.MONITORAMENTO_MON2_HABILITA, //8
                (int)comandos_get_set.MONITORAMENTO_MON2_URL,      //10
                (int)comandos_get_set.MONITORAMENTO_MON2_PORTA,    //12
                (int)comandos_get_set.MONITORAMENTO_MON2_SENHA,    //13
                (int)comandos_get_set.MONITORAMENTO_MODOOP,        //15
                (int)comandos_get_set.MONITORAMENTO_HAB_RADIO,     //17  LEITOR_RADIO
                (int)comandos_get_set.MONITORAMENTO_HAB_GPRS,      //20  ENVIO_GPRS
                (int)comandos_get_set.MONITORAMENTO_GPRS_APN,      //22
                (int)comandos_get_set.MONITORAMENTO_GPRS_USER,     //24
                (int)comandos_get_set.MONITORAMENTO_GPRS_PWD,      //26
                (int)comandos_get_set.MONITORAMENTO_JFL1,          //28  LEITOR_JFL1
                (int)comandos_get_set.MONITORAMENTO_JFL2,          //30  LEITOR_JFL2
                (int)comandos_get_set.MONITORAMENTO_GPRS_PIN,      //32  LEITOR_PIN
                (int)comandos_get_set.MONITORAMENTO_SEM_SENHA      //34
          };
        /// <summary>
        /// Each of these fields keeps the last reply for one read subcommand. A field is null until
        /// AddRespGetCmd stores a reply, and the field is the caller's array, not a copy. In a
        /// reply, byte 2 gives the value length and the value starts at byte 7. Set_Monitoramento
        /// and Rec_Monit_Param index these fields directly, so a missing reply throws, and their
        /// catch blocks handle it.
        /// </summary>
        public static byte[] dataGetMon0;
        public static byte[] dataGetMon2;
        public static byte[] dataGetMon4;
        public static byte[] dataGetMon7;
        public static byte[] dataGetMon9;
        public static byte[] dataGetMon11;
        public static byte[] dataGetMon14;
        public static byte[] dataGetMon16;
        public static byte[] dataGetMon19;
        public static byte[] dataGetMon21;
        public static byte[] dataGetMon23;
        public static byte[] dataGetMon25;
        public static byte[] dataGetMon27;
        public static byte[] dataGetMon29;
        public static byte[] dataGetMon31;
        public static byte[] dataGetMon33;

        /// <summary>
        /// Static values from the form that Set_Monitoramento encodes and Consiste_Campos checks.
        /// Ports and the PIN are kept as decimal text and converted with Convert.ToInt32 only when
        /// a packet is built or validated.
        /// </summary>
        public class Param
        {
            public static bool monitM1Hab { get; set; }
            public static string monitM1Url { get; set; }
            public static string monitM1Porta { get; set; }
            public static string monitM1Senha { get; set; }
            public static bool monitM2Hab { get; set; }
            public static string monitM2Url { get; set; }
            public static string monitM2Porta { get; set; }
            public static string monitM2Senha { get; set; }
            public static bool monitModOp { get; set; }
            public static bool monitHabRadio { get; set; }
            public static bool monitHabGprs { get; set; }
            public static string monitGPRS_APN { get; set; }
            public static string monitGPRS_Login { get; set; }
            public static string monitGPRS_Pwd { get; set; }
            public static bool monitJFL1Mode { get; set; }
            public static bool monitJFL2Mode { get; set; }
            public static string monitGPRS_PIN { get; set; }
            /// <summary>
            /// These two flags are packed into one byte for MONITORAMENTO_SEM_SENHA: bit 0 for
            /// monitor 1 and bit 1 for monitor 2. While a flag is set, Set_Monitoramento also skips
            /// sending that monitor's password.
            /// </summary>
            public static bool moni1_SemSenha { get; set; }
            public static bool moni2_SemSenha { get; set; }
        }

        /// <summary>
        /// Builds a read request with subcommand byte 0 and no value bytes, so the packet ends
        /// after the three password bytes.
        /// </summary>
        public static byte[] Get_Monitoramento(string senha)
        {
            try
            {
                // The result is discarded; the call only makes a non-numeric password throw, which
                // sends control to the catch before any bytes are built.
                Convert.ToInt32(senha);
                List<byte> data = new List<byte>();
                // Byte 2 counts the three password bytes (a 4-digit password is padded with F).
                byte lSenha = 3;

                // Every builder in this class starts its packet with this fixed leading byte. In
                // Set_Monitoramento, a zero in this place marks a subcommand whose value did not
                // change.
                data.Add(133);
                data.Add(0);
                data.Add(lSenha);
                // Bytes 3 to 6 stay zero in every request built here.
                data.Add(0);
                data.Add(0);
                data.Add(0);
                data.Add(0);
                // The password is split into three bytes by position (1, 2, 3), so request values
                // begin at index 10.
                data.Add(Utils.Utils.RetornaByteSenha(1, senha));
                data.Add(Utils.Utils.RetornaByteSenha(2, senha));
                data.Add(Utils.Utils.RetornaByteSenha(3, senha));

                return Utils.Comandos.MontaPacoteGetSet(data);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Failure returns an empty array rather than null, so callers must check the
                // length.
                return new byte[0];
            }
        }

        /// <summary>
        /// Builds one write packet for a single subcommand. The packet carries the value only when
        /// it differs from the stored read reply; otherwise the leading byte is zeroed and no value
        /// is appended. A subcommand that matches no case also gets no value bytes, and its leading
        /// byte is left unchanged.
        /// </summary>
        public static byte[] Set_Monitoramento(string senha, int subcomando)
        {
            try
            {
                int len;
                byte value = 0;

                Convert.ToInt32(senha);
                List<byte> data = new List<byte>();
                data.Add(133);
                // The write subcommand goes in byte 1; in a reply, byte 1 holds the read
                // subcommand, which is one lower (see AddRespGetCmd).
                data.Add((byte)subcomando);
                // Length placeholder, filled in after the switch once the value bytes are known.
                data.Add(0);
                data.Add(0);
                data.Add(0);
                data.Add(0);
                data.Add(0);
                data.Add(Utils.Utils.RetornaByteSenha(1, senha));
                data.Add(Utils.Utils.RetornaByteSenha(2, senha));
                data.Add(Utils.Utils.RetornaByteSenha(3, senha));

                switch (subcomando)
                {
                    case (int)comandos_get_set.MONITORAMENTO_MON1_HABILITA: //1
                        if (Param.monitM1Hab == true)
                            value = 1;
                        else value = 0;
                        // Boolean settings are compared as the byte 0 or 1 against byte 7 of the
                        // stored reply. A null reply throws, and the catch reports it.
                        if (dataGetMon0[7] != value)
                            data.Add(value);
                        else data[0] = 0;
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_MON1_URL: //3
                        // The stored text is decoded from byte 7 using the length in byte 2, then
                        // compared with the form text. Any difference sends the whole string
                        // again, with no terminator and no length prefix beyond byte 2.
                        len = dataGetMon2[2];
                        if (Encoding.ASCII.GetString(dataGetMon2, 7, len) != Param.monitM1Url)
                        {
                            // Encoding.ASCII replaces characters outside ASCII with '?', so such
                            // text never matches on the next comparison.
                            data.AddRange(Encoding.ASCII.GetBytes(Param.monitM1Url));
                        }
                        else data[0] = 0;
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_MON1_PORTA: //5
                        // The stored port is rebuilt little-endian before the text comparison:
                        // bytes 0x90, 0x1F give 0x1F90 = 8080, compared with "8080".
                        if ((dataGetMon4[7] | dataGetMon4[8] << 8).ToString() != Param.monitM1Porta)
                        {
                            if (Param.monitM1Porta.Length > 0)
                            {
                                // The port is sent low byte first: 8080 = 0x1F90 gives 0x90, then
                                // 0x1F. Consiste_Campos rejects values above 65535, which would
                                // otherwise lose their upper bits here.
                                data.Add((byte)(Convert.ToInt32(Param.monitM1Porta) & 0xFF));
                                data.Add((byte)((Convert.ToInt32(Param.monitM1Porta) >> 8) & 0xFF));
                            }
                            else
                            {
                                // An empty port field is sent as two zero bytes.
                                data.Add(0);
                                data.Add(0);
                            }
                        }
                        else data[0] = 0;
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_MON1_SENHA: //6
                        // No stored reply exists for the password, so it is sent whenever it is
                        // non-empty and the no-password flag for monitor 1 is off; in every other
                        // case nothing is sent.
                        if (Param.monitM1Senha.Length > 0 && !Param.moni1_SemSenha)
                        {
                            data.AddRange(Encoding.ASCII.GetBytes(Param.monitM1Senha));
                        }
                        else data[0] = 0;
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_MON2_HABILITA: //8
                        if (Param.monitM2Hab == true)
                            value = 1;
                        else value = 0;
                        if (dataGetMon7[7] != value)
                            data.Add(value);
                        else data[0] = 0;
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_MON2_URL: //10
                        len = dataGetMon9[2];
                        if (Encoding.ASCII.GetString(dataGetMon9, 7, len) != Param.monitM2Url)
                        {
                            data.AddRange(Encoding.ASCII.GetBytes(Param.monitM2Url));
                        }
                        else data[0] = 0;
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_MON2_PORTA: //12
                        if ((dataGetMon11[7] | dataGetMon11[8] << 8).ToString() != Param.monitM2Porta)
                        {
                            if (Param.monitM2Porta.Length > 0)
                            {
                                data.Add((byte)(Convert.ToInt32(Param.monitM2Porta) & 0xFF));
                                data.Add((byte)((Convert.ToInt32(Param.monitM2Porta) >> 8) & 0xFF));
                            }
                            else
                            {
                                data.Add(0);
                                data.Add(0);
                            }
                        }
                        else data[0] = 0;
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_MON2_SENHA: //13
                        if (Param.monitM2Senha.Length > 0 && !Param.moni2_SemSenha)
                        {
                            data.AddRange(Encoding.ASCII.GetBytes(Param.monitM2Senha));
                        }
                        else data[0] = 0;
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_MODOOP: //15
                        // The operation-mode flag maps to byte 98 when true and 100 when false;
                        // Rec_Monit_Param reads 98 back as true.
                        if (Param.monitModOp == true)
                            value = 98;
                        else value = 100;
                        if (dataGetMon14[7] != value)
                            data.Add(value);
                        else data[0] = 0;
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_HAB_RADIO: //17	LEITOR_RADIO
                        if (Param.monitHabRadio == true)
                            value = 1;
                        else value = 0;
                        if (dataGetMon16[7] != value)
                            data.Add(value);
                        else data[0] = 0;
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_HAB_GPRS: //20    ENVIO_GPRS
                        if (Param.monitHabGprs == true)
                            value = 1;
                        else value = 0;
                        if (dataGetMon19[7] != value)
                            data.Add(value);
                        else data[0] = 0;
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_GPRS_APN: //22
                        len = dataGetMon21[2];
                        if (Encoding.ASCII.GetString(dataGetMon21, 7, len) != Param.monitGPRS_APN)
                        {
                            data.AddRange(Encoding.ASCII.GetBytes(Param.monitGPRS_APN));
                        }
                        else data[0] = 0;
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_GPRS_USER: //24
                        len = dataGetMon23[2];
                        if (Encoding.ASCII.GetString(dataGetMon23, 7, len) != Param.monitGPRS_Login)
                        {
                            data.AddRange(Encoding.ASCII.GetBytes(Param.monitGPRS_Login));
                        }
                        else data[0] = 0;
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_GPRS_PWD: //26
                        len = dataGetMon25[2];
                        if (Encoding.ASCII.GetString(dataGetMon25, 7, len) != Param.monitGPRS_Pwd)
                        {
                            data.AddRange(Encoding.ASCII.GetBytes(Param.monitGPRS_Pwd));
                        }
                        else data[0] = 0;
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_JFL1: //28		LEITOR_JFL1
                        if (Param.monitJFL1Mode == true)
                            value = 1;
                        else value = 0;
                        if (dataGetMon27[7] != value)
                            data.Add(value);
                        else data[0] = 0;
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_JFL2: //30		LEITOR_JFL2
                        if (Param.monitJFL2Mode == true)
                            value = 1;
                        else value = 0;
                        if (dataGetMon29[7] != value)
                            data.Add(value);
                        else data[0] = 0;
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_GPRS_PIN: //32	LEITOR_PIN
                        // Unlike the other cases, this one accepts a missing PIN reply: a null
                        // dataGetMon31 counts as changed, so the PIN is sent anyway.
                        if (dataGetMon31 == null || (dataGetMon31[7] | dataGetMon31[8] << 8).ToString() != Param.monitGPRS_PIN)
                        {
                            if (Param.monitGPRS_PIN.Length > 0)
                            {
                                data.Add((byte)(Convert.ToInt32(Param.monitGPRS_PIN) & 0xFF));
                                data.Add((byte)((Convert.ToInt32(Param.monitGPRS_PIN) >> 8) & 0xFF));
                            }
                            else
                            {
                                // An empty PIN is sent as 0xFF, 0xFF. Rec_Monit_Param reads that
                                // pair back as -1, which falls outside 0 to 9999, and shows an
                                // empty field.
                                data.Add(255);
                                data.Add(255);
                            }
                        }
                        else data[0] = 0;
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_SEM_SENHA: //34
                        // Both flags set gives 0x01 | 0x02 = 3; only monitor 2 gives 2.
                        value = 0;
                        if (Param.moni1_SemSenha)
                            value |= 0x01;
                        if (Param.moni2_SemSenha)
                            value |= 0x02;
                        if (dataGetMon33[7] != value)
                            data.Add(value);
                        else data[0] = 0;
                        break;
                }

                // Byte 2 counts every byte after index 6, that is, the three password bytes plus
                // the value. Example: a changed port gives 10 + 2 = 12 bytes and a length of 5; an
                // unchanged value gives 3.
                data[2] = (byte)(data.Count() - 7);

                return Utils.Comandos.MontaPacoteGetSet(data);
            }
            catch (Exception ex)
            {
                // This catch handles a missing stored reply, port or PIN text that is not numeric,
                // and null Param strings.
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return new byte[0];
            }
        }

        /// <summary>
        /// Builds a request with the fixed subcommand 18 and no value, so byte 2 ends as 3.
        /// </summary>
        public static byte[] Monitoramento_Reset(string senha)
        {
            try
            {
                Convert.ToInt32(senha);
                List<byte> data = new List<byte>();

                data.Add(133);
                data.Add(18);
                data.Add(0);
                data.Add(0);
                data.Add(0);
                data.Add(0);
                data.Add(0);
                data.Add(Utils.Utils.RetornaByteSenha(1, senha));
                data.Add(Utils.Utils.RetornaByteSenha(2, senha));
                data.Add(Utils.Utils.RetornaByteSenha(3, senha));
                data[2] = (byte)(data.Count() - 7);

                return Utils.Comandos.MontaPacoteGetSet(data);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Returns null on failure, unlike the other builders, which return an empty array;
                // callers must check for both.
                return null;
            }
        }

        /// <summary>
        /// Turns a stored read reply back into a write packet with the same value, without any
        /// comparison. Value bytes are copied from byte 7 of the reply using the length in byte 2,
        /// and are placed after this packet's password at index 10.
        /// </summary>
        public static byte[] Set_MonitoramentoBck(string senha, byte[] data)
        {
            try
            {
                int len;
                List<byte> dataSet = new List<byte>();

                // Reply byte 1 holds the read subcommand, and the matching write subcommand is one
                // higher.
                int subcomando = data[1] + 1;
                Utils.Utils.Log("Monitoramento - Subcomando: " + subcomando.ToString());
                dataSet.Add(133);
                dataSet.Add((byte)subcomando);
                dataSet.Add(0);
                dataSet.Add(0);
                dataSet.Add(0);
                dataSet.Add(0);
                dataSet.Add(0);
                dataSet.Add(Utils.Utils.RetornaByteSenha(1, senha));
                dataSet.Add(Utils.Utils.RetornaByteSenha(2, senha));
                dataSet.Add(Utils.Utils.RetornaByteSenha(3, senha));

                switch (subcomando)
                {
                    case (int)comandos_get_set.MONITORAMENTO_MON1_HABILITA:   //1
                        dataSet.Add(data[7]);
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_MON1_URL:  //3
                        // Text settings copy exactly data[2] bytes; a zero length sends an empty
                        // value.
                        len = data[2];
                        for (int i = 0; i < len; i++)
                            dataSet.Add(data[7 + i]);
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_MON1_PORTA:  //5
                        len = data[2];
                        // Only a two-byte port reply is copied; any other length becomes two zero
                        // bytes.
                        if (len == 2)
                        {
                            dataSet.Add(data[7]);
                            dataSet.Add(data[8]);
                        }
                        else
                        {
                            dataSet.Add(0);
                            dataSet.Add(0);
                        }
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_MON1_SENHA:  //6
                        // A reply never holds a monitor password, so this subcommand only gets its
                        // leading byte zeroed and carries no value.
                        dataSet[0] = 0;
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_MON2_HABILITA:   //8
                        dataSet.Add(data[7]);
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_MON2_URL:  //10
                        len = data[2];
                        for (int i = 0; i < len; i++)
                            dataSet.Add(data[7 + i]);
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_MON2_PORTA:  //12
                        len = data[2];
                        if (len == 2)
                        {
                            dataSet.Add(data[7]);
                            dataSet.Add(data[8]);
                        }
                        else
                        {
                            dataSet.Add(0);
                            dataSet.Add(0);
                        }
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_MON2_SENHA:  //13
                        dataSet[0] = 0;
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_MODOOP:  //15
                        dataSet.Add(data[7]);
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_HAB_RADIO:  //17    LEITOR_RADIO
                        dataSet.Add(data[7]);
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_HAB_GPRS:  //20   ENVIO_GPRS
                        dataSet.Add(data[7]);
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_GPRS_APN:  //22
                        len = data[2];
                        for (int i = 0; i < len; i++)
                            dataSet.Add(data[7 + i]);
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_GPRS_USER: //24
                        len = data[2];
                        for (int i = 0; i < len; i++)
                            dataSet.Add(data[7 + i]);
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_GPRS_PWD:    //26
                    // The GPRS password and PIN share this copy of data[2] bytes, so an empty PIN
                    // reply sends no value bytes.
                    case (int)comandos_get_set.MONITORAMENTO_GPRS_PIN:    //32		LEITOR_PIN
                        len = data[2];
                        for (int i = 0; i < len; i++)
                            dataSet.Add(data[7 + i]);
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_JFL1:    //28		LEITOR_JFL1
                        dataSet.Add(data[7]);
                        break;
                    case (int)comandos_get_set.MONITORAMENTO_JFL2:    //30		LEITOR_JFL2
                    // JFL2 and the no-password byte share the single-byte copy, so both bits of
                    // the no-password byte pass through as stored.
                    case (int)comandos_get_set.MONITORAMENTO_SEM_SENHA:  //34
                        dataSet.Add(data[7]);
                        break;
                }

                // Same length rule as Set_Monitoramento: for example, a URL of 12 bytes gives 10 +
                // 12 - 7 = 15.
                dataSet[2] = (byte)(dataSet.Count() - 7);

                return Utils.Comandos.MontaPacoteGetSet(dataSet);
            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha ao montar comando SET_Monitoramento.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return new byte[0];
            }
        }

        /// <summary>
        /// Stores a read reply in the field that matches its subcommand in byte 1 (a get
        /// subcommand, one below the set value it is compared with). Returns false for
        /// subcommands this screen does not handle, and a later reply for the same subcommand
        /// replaces the earlier one.
        /// </summary>
        public static bool AddRespGetCmd(byte[] data)
        {
            // Example: a reply whose byte 1 is one below MONITORAMENTO_MON1_URL lands in
            // dataGetMon2, replacing any earlier reply held there.
            int subcomando = data[1] + 1;

            if (subcomando == (int)comandos_get_set.MONITORAMENTO_MON1_HABILITA)
                dataGetMon0 = data;
            else if (subcomando == (int)comandos_get_set.MONITORAMENTO_MON1_URL)
                dataGetMon2 = data;
            else if (subcomando == (int)comandos_get_set.MONITORAMENTO_MON1_PORTA)
                dataGetMon4 = data;
            else if (subcomando == (int)comandos_get_set.MONITORAMENTO_MON2_HABILITA)
                dataGetMon7 = data;
            else if (subcomando == (int)comandos_get_set.MONITORAMENTO_MON2_URL)
                dataGetMon9 = data;
            else if (subcomando == (int)comandos_get_set.MONITORAMENTO_MON2_PORTA)
                dataGetMon11 = data;
            else if (subcomando == (int)comandos_get_set.MONITORAMENTO_MODOOP)
                dataGetMon14 = data;
            else if (subcomando == (int)comandos_get_set.MONITORAMENTO_HAB_RADIO)
                dataGetMon16 = data;
            else if (subcomando == (int)comandos_get_set.MONITORAMENTO_HAB_GPRS)
                dataGetMon19 = data;
            else if (subcomando == (int)comandos_get_set.MONITORAMENTO_GPRS_APN)
                dataGetMon21 = data;
            else if (subcomando == (int)comandos_get_set.MONITORAMENTO_GPRS_USER)
                dataGetMon23 = data;
            else if (subcomando == (int)comandos_get_set.MONITORAMENTO_GPRS_PWD)
                dataGetMon25 = data;
            else if (subcomando == (int)comandos_get_set.MONITORAMENTO_JFL1)
                dataGetMon27 = data;
            else if (subcomando == (int)comandos_get_set.MONITORAMENTO_JFL2)
                dataGetMon29 = data;
            else if (subcomando == (int)comandos_get_set.MONITORAMENTO_GPRS_PIN)
                dataGetMon31 = data;
            else if (subcomando == (int)comandos_get_set.MONITORAMENTO_SEM_SENHA)
                dataGetMon33 = data;
            else return false;

            return true;
        }

        /// <summary>
        /// Checks the two monitor port texts before a write. It stops at the first port above
        /// 65535, shows a message and sets that port's focus value on conf.
        /// </summary>
        public static bool Consiste_Campos(Configurador conf)
        {
            try
            {

                // Text that does not parse, including an empty field, throws here; the catch then
                // shows the generic invalid-parameters message and returns false.
                if (Convert.ToInt32(Param.monitM1Porta) > 65535)
                {
                    MessageBox.Show("Valores válidos de porta de 0 a 65535!", "Falha na informação", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    conf.monitM1PortaFocus = 0;
                    return false;
                }

                if (Convert.ToInt32(Param.monitM2Porta) > 65535)
                {
                    MessageBox.Show("Valores válidos de porta de 0 a 65535!", "Falha na informação", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    conf.monitM2PortaFocus = 0;
                    return false;
                }

                return true;

            }
            catch (Exception ex)
            {
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Parâmetros inválidos, verifique e submeta novamente!", "Falha na informação", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Copies every stored read reply into the form fields of conf. The GPRS, JFL and
        /// no-password replies are read only when the device parameters report support for them, so
        /// those replies may be missing otherwise. Any other missing reply throws, and the method
        /// then shows an error and returns false.
        /// </summary>
        public static bool Rec_Monit_Param(Configurador conf)
        {
            try
            {
                // Only bit 0 decides the enable flag, so a stored byte of 3 still reads as
                // enabled.
                conf.monitM1Hab = (dataGetMon0[7] & 0x01) > 0 ? true : false;

                // A zero length leaves the field empty instead of decoding from byte 7.
                int len = dataGetMon2[2];
                conf.monitM1Url = "";
                if (len > 0)
                    conf.monitM1Url = Encoding.ASCII.GetString(dataGetMon2, 7, len);

                len = dataGetMon4[2];
                // The port is decoded little-endian before its length is checked. It is shown only
                // for a two-byte reply; any other length gives an empty field.
                int port = dataGetMon4[7] | dataGetMon4[8] << 8;
                if (len == 2)
                    conf.monitM1Porta = port.ToString();
                else conf.monitM1Porta = "";

                // Passwords are never returned by a read, so both password fields start empty and
                // are sent only if the user types one.
                conf.monitM1Senha = "";

                conf.monitM2Hab = (dataGetMon7[7] & 0x01) > 0 ? true : false;

                len = dataGetMon9[2];
                conf.monitM2Url = "";
                if (len > 0)
                    conf.monitM2Url = Encoding.ASCII.GetString(dataGetMon9, 7, len);

                len = dataGetMon11[2];
                port = dataGetMon11[7] | dataGetMon11[8] << 8;
                if (len == 2)
                    conf.monitM2Porta = port.ToString();
                else conf.monitM2Porta = "";
                conf.monitM2Senha = "";

                // Byte 98 reads as true; 100, and any other value, reads as false.
                conf.monitModOp = dataGetMon14[7] == 98 ? true : false;
                conf.monitHabRadio = (dataGetMon16[7] & 0x01) > 0 ? true : false;

                // Without GPRS support, these GPRS fields keep whatever values they already held.
                if (conf.CentralParameters.GprsSupported)
                {
                    conf.monitHabGprs = (dataGetMon19[7] & 0x01) > 0 ? true : false;

                    len = dataGetMon21[2];
                    conf.monitGPRS_APN = "";
                    if (len > 0)
                        conf.monitGPRS_APN = Encoding.ASCII.GetString(dataGetMon21, 7, len);

                    len = dataGetMon23[2];
                    conf.monitGPRS_Login = "";
                    if (len > 0)
                        conf.monitGPRS_Login = Encoding.ASCII.GetString(dataGetMon23, 7, len);

                    len = dataGetMon25[2];
                    conf.monitGPRS_Pwd = "";
                    if (len > 0)
                        conf.monitGPRS_Pwd = Encoding.ASCII.GetString(dataGetMon25, 7, len);

                    // The PIN field is enabled only when a two-byte PIN reply exists; otherwise it
                    // is cleared and disabled.
                    if (dataGetMon31 != null && dataGetMon31[2] == 2)
                    {
                        conf.monitGPRS_PIN_Enabled = true;
                        // The cast to short makes 0xFF, 0xFF read as -1, which fails the range
                        // check and leaves the field empty. A value of 42 passes and is padded by
                        // "D4" to "0042".
                        short Pin = (short)(dataGetMon31[7] | dataGetMon31[8] << 8);
                        if (Pin >= 0 && Pin <= 9999)
                            conf.monitGPRS_PIN = Pin.ToString("D4");
                        else conf.monitGPRS_PIN = "";

                    }
                    else
                    {
                        conf.monitGPRS_PIN = "";
                        conf.monitGPRS_PIN_Enabled = false;
                    }
                }

                // The JFL controls are shown or hidden from the support flag even when no JFL
                // reply is read.
                conf.monitJFLModeVisible = conf.CentralParameters.JFLProtocolSupport;
                if (conf.CentralParameters.JFLProtocolSupport)
                {
                    conf.monitJFL1Mode = (dataGetMon27[7] & 0x01) > 0 ? true : false;
                    conf.monitJFL2Mode = (dataGetMon29[7] & 0x01) > 0 ? true : false;
                }

                // Bit 0 of the stored byte sets the monitor 1 flag and bit 1 sets the monitor 2
                // flag, the same packing Set_Monitoramento writes.
                if (conf.CentralParameters.MoniSemSenhaSupport)
                {
                    conf.moni1_SemSenha = (dataGetMon33[7] & 0x01) > 0 ? true : false;
                    conf.moni2_SemSenha = (dataGetMon33[7] & 0x02) > 0 ? true : false;
                }
                else
                {
                    // Without support, both options are disabled and cleared, so Set_Monitoramento
                    // sees them as off and does not skip a monitor password because of them.
                    conf.moni1_SemSenha_Enable = conf.moni2_SemSenha_Enable = false;
                    conf.moni1_SemSenha = conf.moni2_SemSenha = false;
                }

                return true;

            }
            catch (Exception ex)
            {
                // This catch handles the NullReferenceException from any reply that was read here
                // but never stored.
                Utils.Utils.Log(" Exception: " + ex.Message);
                MessageBox.Show("Falha na resposta da solicitação!", "Falha no retorno do comando", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
    }
}
